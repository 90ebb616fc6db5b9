/*
 * Data shapes for a version-update pop-up announcement. CurrentVersionUpdateModel carries timing
 * strings, priority, an ID, a jump Link and NestingConfig_List. Each entry in that list groups
 * PopList items that hold a title, content and an optional Material file. Collection and object
 * properties start as empty instances, so readers can iterate them without null checks unless they
 * are set to null. Times are plain strings and are not parsed here.
 */
using System;
using System.Collections.Generic;
using Hevo.Sdk;

namespace Product.FuturePro.UpdateHistory
{
    public class CurrentVersionUpdateModel
    {
        public string StartTime
        {
            get;set;
        }
        /// <summary>
        /// Starts as an empty Link, so Url is null until it is filled.
        /// </summary>
        public Link Link   //跳转地址
        {
            get;set;
        } = new Link();
        /// <summary>
        /// 弹窗内容
        /// </summary>
        public List<NestingConfigList> NestingConfig_List
        {
            get;set;
        } = new List<NestingConfigList>();
        /// <summary>
        /// 弹窗信息
        /// </summary>
        public string RecInfo
        {
            get;set;
        }
        public double Priority
        {
            get;set;
        }
        public string EndTime
        {
            get;set;
        }
        public string FatigueSwitch
        {
            get;set;
        }
        public Fatiguedegree Fatiguedegree
        {
            get;set;
        } = new Fatiguedegree();
        public string Id
        {
            get;set;
        }
        public string AdId
        {
            get;set;
        }
    }

    public class NestingConfigList
    {
        public string Data_Id
        {
            get;set;
        }
        public string Id
        {
            get;set;
        }
        /// <summary>
        /// 弹窗列表
        /// </summary>
        public List<PopList> PopList
        {
            get;set;
        } = new List<PopList>();
    }
    public class PopList 
    {
        public string Title
        {
            get;set;
        }
        public string Content
        {
            get;set;
        }
        /// <summary>
        /// Unlike the collections, this has no initialiser and may be null.
        /// </summary>
        public Material Material
        {
            get;set;
        }
        public string CycleId
        {
            get;set;
        }
    }
    public class Material
    {
        public string Type
        {
            get;set;
        }
        public string Url
        {
            get;set;
        }
        public string Md5File
        {
            get;set;
        }
        /// <summary>
        /// Size is kept as text and is not converted to a number here.
        /// </summary>
        public string Size
        {
            get;set;
        }
    }
    /// <summary>
    /// How often the announcement may be shown (its fatigue setting); the module reads none of it.
    /// </summary>
    public class Fatiguedegree
    {
    }
    public class Link
    {
        public string Url
        {
            get;set;
        }
        /// <summary>
        /// Kept as an int, and nothing in these models interprets the value.
        /// </summary>
        public int OpenType
        {
            get;set;
        }

    }
}
