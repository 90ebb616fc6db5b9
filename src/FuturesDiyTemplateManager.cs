/*
 * Keeps the user's custom template list as one JSON file per account, reads a bundled system
 * template list, and manages the cover images stored beside it. FuturesDiyTemplateJson copies the
 * name, URL and ID of each template item into plain records for serialization.
 * FuturesDiyTemplateManager resolves the account folder and file path once in GetInstance, so that
 * call must come before the others. Cover image paths come from GetCoverImageUrl, and
 * DeleteTemplateCoverImage removes every image not named in the given list.
 */
using Hevo.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ths.Sdk;

namespace Product.FuturePro
{
    /// <summary>
    /// 自定义模板数据
    /// </summary>
    public class FuturesDiyTemplateJson
    {
        public List<FuturesDiyTemplateJsonData> data;

        /// <summary>
        /// Maps TemplateUrl to Url and TemplateID to LayoutID, keeping input order; a null list
        /// throws when enumerated.
        /// </summary>
        public FuturesDiyTemplateJson(List<DiyTemplateItem> items)
        {
            data = new List<FuturesDiyTemplateJsonData>();
            foreach (var item in items)
            {
                data.Add(new FuturesDiyTemplateJsonData { Name = item.Name, Url = item.TemplateUrl, LayoutID = item.TemplateID});
            }
        }

        /// <summary>
        /// Leaves data null.
        /// </summary>
        public FuturesDiyTemplateJson()
        {
        }
    }

    /// <summary>
    /// 自定义模板数据
    /// </summary>
    public class FuturesDiyTemplateJsonData
    {
        public string Name = string.Empty;
        public string Url = string.Empty;
        public string LayoutID = string.Empty;
    }

    /// <summary>
    /// 自定义模板配置管理
    /// </summary>
    public class FuturesDiyTemplateManager
    {
        private static readonly object lockObject = new object();
        private static FuturesDiyTemplateManager instance = null;
        /// <summary>
        /// Both are static and fixed at the first GetInstance from the account current then; every
        /// instance method relies on them.
        /// </summary>
        private static string directory = string.Empty;
        private static string filePath = string.Empty;

        public static FuturesDiyTemplateManager GetInstance()
        {
            if (instance == null)
            {
                lock (lockObject)
                {
                    if (instance == null)
                    {
                        instance = new FuturesDiyTemplateManager();

                        //根据账号获取文件夹
                        string accountNum = NewProtocol.CurrentToken.Info.Account;
                        // users/accountNum/FuturesDiy
                        directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users\\" + accountNum + "\\FuturesDiy");
                        //filePath:users/accountNum/FuturesDiy/DiyMyTemplate.Json
                        filePath = Path.Combine(directory, "DiyMyTemplate.Json");
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// 将数据写入json文件
        /// </summary>
        /// <param name="text">json字符串</param>
        public void WriteJson(string text)
        {
            try
            {
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // Truncates and rewrites the whole template list on each call.
                FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine(text);
                sw.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 读取模板文件
        /// </summary>
        public string ReadJson()
        {
            // Empty when no file exists yet or reading throws.
            string result = string.Empty;
            try
            {
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                if (!File.Exists(filePath))
                {
                    return result;
                }
                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs);
                result = sr.ReadToEnd();
                sr.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
            }
            return result;
        }

        /// <summary>
        /// 获取系统模板
        /// </summary>
        public string GetSystemTemplateJson()
        {
            string result = string.Empty;
            try
            {
                // The bundled system list is only read; a missing file returns empty text, and
                // errors are logged.
                string sysFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"res\FutureDiy\SystemTemplate\DiySystemTemplate.Json");
                if (!File.Exists(sysFilePath))
                {
                    return result;
                }
                FileStream fs = new FileStream(sysFilePath, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs);
                result = sr.ReadToEnd();
                sr.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                LogHelper.Quote.LogError(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Only builds a path and ensures its folders exist; it does not check that the image
        /// exists. For templateID "t1" the result ends in FuturesDiy\DiyCoverImages\t1.png.
        /// </summary>
        public string GetCoverImageUrl(string templateID)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            string imagePath = Path.Combine(directory, "DiyCoverImages");
            if (!Directory.Exists(imagePath))
            {
                Directory.CreateDirectory(imagePath);
            }

            return Path.Combine(imagePath, templateID + ".png");
        }

        public void DeleteTemplateCoverImage(IEnumerable<string> usedImages)
        {
            string imagePath = Path.Combine(directory, "DiyCoverImages");
            if (!Directory.Exists(imagePath))
            {
                return;
            }

            // GetFiles returns full paths, so usedImages must hold full paths in the form
            // GetCoverImageUrl returns; a bare file name never matches, and that image is deleted.
            var allImages = Directory.GetFiles(imagePath);
            foreach (var image in allImages)
            {
                try
                {
                    // A null or empty list deletes every image. Each failure is logged and the
                    // loop goes on to the next file.
                    if (usedImages == null || !usedImages.Contains(image))
                    {
                        File.Delete(image);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Quote.LogError(ex.ToString());
                }
            }
        }
    }
}
