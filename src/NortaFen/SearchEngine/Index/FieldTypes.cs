namespace NortaFen.SearchEngine.Index
{
    /// <summary>
    /// 字段索引类型
    /// </summary>
    public enum FieldIndexType
    {
        NO,
        Tokenized,
        UnTokenized
    }

    /// <summary>
    /// 字段存储类型
    /// </summary>
    public enum FieldStoreType
    {
        Yes,
        No,
        Compress
    }

    /// <summary>
    /// 字段值类型
    /// </summary>
    public enum FieldValueType
    {
        String,
        Integer,
        Float,
        DateTime
    }
}
