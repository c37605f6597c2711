/*
 * Holds the application settings that SettingFactory saves and loads as XML. They cover batch and
 * word-list counts, search result lengths, the home word build mode, highlight tags and licence
 * fields. Defaults come from field and property initializers. XmlSerializer creates the object
 * first and then sets only the elements present, so an older file missing an element keeps that
 * default.
 */
using System.Xml.Serialization;

namespace DranoVel.Core
{
    [XmlRoot()]
    public class SettingInfo
    {
        
        public int BatchIndexCount
        {
            get
            {
                return _BatchIndexCount;
            }
            set
            {
                _BatchIndexCount = value;
            }
        }

        public int BuildWordCount
        {
            get
            {
                return _BuildWordCount;
            }
            set
            {
                _BuildWordCount = value;
            }
        }

        public int WordListCount
        {
            get
            {
                return _WordListCount;
            }
            set
            {
                _WordListCount = value;

            }
        }

        public int HomeWordBuildCount
        {
            get
            {
                return _HomeWordBuildCount;
            }
            set
            {
                _HomeWordBuildCount = value;

            }
        }

        public int SearchResultTitleLength
        {
            get;
            set;
        } = 90;

        public int SearchResultSummaryLength
        {
            get;
            set;
        } = 160;
        public int HomeWordBuildMode
        {
            get { return _HomeWordBuildMode; }
            set { _HomeWordBuildMode = value; }
        }

        /// <summary>
        /// Neither highlight tag has a default; both stay null until set.
        /// </summary>
        public string HighlightPreTag { get; set; }

        public string HighlightPostTag { get; set; }

        public int RelatedWordCount
        {
            get;
            set;
        } = 10;

        /// <summary>
        /// 授权QQ
        /// </summary>
        public string QQCode
        {
            get;
            set;
        }

        /// <summary>
        /// 授权码
        /// </summary>
        public string LicenceCode
        {
            get;
            set;
        }

        /// <summary>
        /// These fields give the defaults for the four count properties above, in their order:
        /// 2000, 50, 30 and 500.
        /// </summary>
        private int _BatchIndexCount = 2000;
        private int _BuildWordCount = 50;
        private int _WordListCount = 30;
        private int _HomeWordBuildCount = 500;
        private int _HomeWordBuildMode = 1;//1:生成关键词网页，2:不生成关键词网页
    }


}
