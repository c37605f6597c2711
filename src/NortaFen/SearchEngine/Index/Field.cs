using System;
using System.Diagnostics;

namespace NortaFen.SearchEngine.Index
{
    /// <summary>
    /// 索引字段
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{name}, {valueType}, {storeType}, {indexType}")]
    public class Field
    {
        /// <summary>
        /// 文档ID的字段名，该字段唯一表示一个索引点
        /// </summary>
        public const string DOCID_FIELDNAME = "SearchEngineIndexDOCID_FIELDNAME";

        /// <summary>
        /// 检索结果的权重评分的字段名
        /// </summary>
        public const string SCORE_FIELDNAME = "SearchEngineIndexSCORE_FIELDNAME";

        /// <summary>
        /// None of these setters validate their input. FieldNameEmptyException is never thrown by
        /// this class.
        /// </summary>
        private FieldIndexType indexType;
        private bool isInResult;
        private bool isHighlight;
        private string name;
        private FieldStoreType storeType;
        private FieldValueType valueType;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name">字段名</param>
        public Field(string name)
            : this(name, FieldValueType.String, FieldIndexType.UnTokenized, FieldStoreType.Yes, false, true)
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name">字段名</param>
        /// <param name="valueType">字段值类型</param>
        /// <param name="indexType">字段索引类型</param>
        /// <param name="storeType">字段存储类型</param>
        public Field(string name, FieldValueType valueType, FieldIndexType indexType, FieldStoreType storeType)
            : this(name, valueType, indexType, storeType, false, true)
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name">字段名</param>
        /// <param name="valueType">字段值类型</param>
        /// <param name="indexType">字段索引类型</param>
        /// <param name="storeType">字段存储类型</param>
        /// <param name="isHighlight">是否高亮</param>
        /// <param name="isInResult">是否在结果列中</param>
        public Field(string name, FieldValueType valueType, FieldIndexType indexType, FieldStoreType storeType, bool isHighlight, bool isInResult)
            : this(name, valueType, indexType, storeType, isHighlight, isInResult, 1.0f, 100)
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name">字段名</param>
        /// <param name="valueType">字段值类型</param>
        /// <param name="indexType">字段索引类型</param>
        /// <param name="storeType">字段存储类型</param>
        /// <param name="isHighlight">是否高亮</param>
        /// <param name="isInResult">是否在结果列中</param>
        /// <param name="boost">加权</param>
        public Field(string name, FieldValueType valueType, FieldIndexType indexType, FieldStoreType storeType, bool isHighlight, bool isInResult, float boost)
            : this(name, valueType, indexType, storeType, isHighlight, isInResult, boost, 100)
        {
        }

        /// <summary>
        /// These initializers are always overwritten by the full constructor, which every other
        /// constructor ends in.
        /// </summary>
        private float boost = 1.0f;
        private int summaryLength = 100;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name">字段名</param>
        /// <param name="valueType">字段值类型</param>
        /// <param name="indexType">字段索引类型</param>
        /// <param name="storeType">字段存储类型</param>
        /// <param name="isHighlight">是否高亮</param>
        /// <param name="isInResult">是否在结果列中</param>
        /// <param name="boost">加权</param>
        /// <param name="summaryLength">摘要长度</param>
        public Field(string name, FieldValueType valueType, FieldIndexType indexType, FieldStoreType storeType, bool isHighlight, bool isInResult, float boost, int summaryLength)
        {
            this.Name = name;
            this.ValueType = valueType;
            this.IndexType = indexType;
            this.StoreType = storeType;
            this.IsHighlight = isHighlight;
            this.IsInResult = isInResult;
            this.Boost = boost;
            this.SummaryLength = summaryLength;
        }

        /// <summary>
        /// 加权
        /// </summary>
        public float Boost
        {
            set { this.boost = value; }
            get { return boost; }
        }

        /// <summary>
        /// 索引的方式，是否分词，是否保存
        /// </summary>
        public FieldIndexType IndexType
        {
            set { this.indexType = value; }
            get { return this.indexType; }
        }

        /// <summary>
        /// 是否在结果列中
        /// </summary>
        public bool IsInResult
        {
            set { this.isInResult = value; }
            get { return this.isInResult; }
        }

        /// <summary>
        /// 是否关键词高亮
        /// </summary>
        public bool IsHighlight
        {
            set { this.isHighlight = value; }
            get { return this.isHighlight; }
        }

        /// <summary>
        /// 字段名
        /// </summary>
        public string Name
        {
            set { this.name = value; }
            get { return this.name; }
        }

        /// <summary>
        /// 保存的方式，当无需显示的时候建议不进行保存
        /// </summary>
        public FieldStoreType StoreType
        {
            set { this.storeType = value; }
            get { return this.storeType; }
        }

        /// <summary>
        /// 摘要长度
        /// </summary>
        public int SummaryLength
        {
            set { this.summaryLength = value; }
            get { return summaryLength; }
        }

        /// <summary>
        /// 数值类型，生成索引的文档的值将会被设定为此数组的值。当搜索时，搜索引擎会隐式的将生成的索引文档中的值
        /// 进行转型后再进行搜索的动作。
        /// </summary>
        public FieldValueType ValueType
        {
            set { this.valueType = value; }
            get { return this.valueType; }
        }
    }

    /// <summary>
    /// 字段异常
    /// </summary>
    [Serializable]
    public class FieldException : Exception
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="message"></param>
        public FieldException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// 字段名为空
    /// </summary>
    [Serializable]
    public class FieldNameEmptyException : FieldException
    {
        /// <summary>
        /// 构造
        /// </summary>
        public FieldNameEmptyException()
            : base("字段名为空")
        {
        }
    }

    /// <summary>
    /// 指定的字段不存在
    /// </summary>
    [Serializable]
    public class FieldNotExistsException : FieldException
    {
        /// <summary>
        /// 构造
        /// </summary>
        public FieldNotExistsException()
            : base("字段不存在")
        {
        }
    }
}
