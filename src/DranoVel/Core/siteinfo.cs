/*
 * Describes a site kept by XML serialization: its id, English name, newest index number, last
 * index date and build flag.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DranoVel.Core
{
    /// <summary>
    /// 站点信息。站点的索引编号为1到CurrentIndexNo
    /// </summary>
    [XmlRoot()]
    public class SiteInfo
    {
        public int siteid { get; set; }

        public string siteenglishname { get; set; }

        /// <summary>
        /// Defaults to 1, so a new site starts with index number 1.
        /// </summary>
        public int CurrentIndexNo { get; set; } = 1;

        [XmlIgnore]
        public List<int> IndexNoList
        {
            get
            {
                List<int> list = new List<int>();
                // Computed on each get and not serialized: for example, CurrentIndexNo 3 gives [1,
                // 2, 3], and 0 or less gives an empty list.
                for (int i = 1; i <= CurrentIndexNo; i++)
                {
                    list.Add(i);
                }
                return list;
            }
        }

        public DateTime LastIndexDate { get; set; }

        public bool IsBuildIndex { get; set; }
    }
}
