/*
 * Captures the widget containers of a custom layout tab into plain data objects with string
 * fields, and stores or loads that data as JSON text files. FuturesDiyLayoutJson walks the tab's
 * main panel, orders the containers by Z-index, and records each container's position, size,
 * group, security and widget list, so the saved order matches back-to-front stacking.
 * FuturesDiyLayoutManager reads and writes one file per layout under a folder for the current
 * account. It also reads read-only system layouts from the install's resource folder. GetInstance
 * must run before any file method, because it is what sets the shared directory.
 */
using Hevo.Interface;
using Hevo.UI;
using Hevo.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ths.Sdk;

namespace Product.FuturePro
{
    /// <summary>
    /// 自定义画面布局数据
    /// </summary>
    public class FuturesDiyLayoutJson
    {
        /// <summary>
        /// Starts as an empty data object with Containers null, which is what the parameterless
        /// constructor leaves; the other constructor replaces it.
        /// </summary>
        public FuturesDiyLayoutJsonData data = new FuturesDiyLayoutJsonData();

        /// <summary>
        /// Works in two passes: first collect only the DiyWidgetContainer children of the main
        /// panel, skipping any other element, then record them in Z-index order.
        /// </summary>
        public FuturesDiyLayoutJson(DiyHeadTabItem item)
        {
            FuturesDiyLayoutJsonData future = new FuturesDiyLayoutJsonData()
            {
                LockStatus = item.LockStatus.ToString()
            };
            future.Containers = new List<FuturesDiyContainerJsonData>();
            var containers = new List<Hevo.CompositeControl.DiyWidgetContainer>();

            foreach (var child in item.GetMainPanel().Children)
            {
                if (child is Hevo.CompositeControl.DiyWidgetContainer container)
                {
                    containers.Add(container);
                }
            }

            //先排序，获取containers
            var foreachContainers = containers.OrderBy(dr => Canvas.GetZIndex(dr));
            // OrderBy is ascending and stable, so the lowest Z-index comes first and ties keep
            // panel order; Z-indexes 3, 1, 1 yield the two 1s first, in their original order, then
            // the 3.
            foreach (var container in foreachContainers)
            {
                // Numbers are stored as text via ToString, and Security joins code and market with
                // a bar, so code "A" on market "B" becomes "A|B". Left and Top come from the
                // container's Margin.
                FuturesDiyContainerJsonData layerData = new FuturesDiyContainerJsonData()
                {
                    NeedSearch = container.NeedSearch.ToString(),
                    Group = container.Group,
                    Security = container.SelectedSecurity.Code + "|" + container.SelectedSecurity.Market,
                    ContentHeight = container.ContentHeight.ToString(),
                    Width = container.Width.ToString(),
                    Left = container.Margin.Left.ToString(),
                    Top = container.Margin.Top.ToString()
                };

                layerData.WidgetList = new List<FuturesDiyWidgetJsonData>();
                //获取widgets
                foreach (FrameworkElement itemPanel in container.GetItemsInOrder())
                {
                    // A widget that does not implement IDiyConfig is saved with an empty Config
                    // and only its Name.
                    string widgetConfig = string.Empty;
                    if (itemPanel is IDiyConfig diyConfig)
                        widgetConfig = diyConfig.GetConfig();
                    FuturesDiyWidgetJsonData widget = new FuturesDiyWidgetJsonData()
                    {
                        Name = itemPanel.Name,
                        Config = widgetConfig
                    };
                    layerData.WidgetList.Add(widget);
                }

                future.Containers.Add(layerData);
            }
            data = future;
        }

        public FuturesDiyLayoutJson()
        {
        }
    }

    /// <summary>
    /// data数据
    /// </summary>
    public class FuturesDiyLayoutJsonData
    {
        public List<FuturesDiyContainerJsonData> Containers;
        public string LockStatus = string.Empty;
    }

    /// <summary>
    /// window数据
    /// </summary>
    public class FuturesDiyContainerJsonData
    {
        public List<FuturesDiyWidgetJsonData> WidgetList;
        public string NeedSearch = string.Empty;
        public string Group = string.Empty;
        public string Security = string.Empty;
        public string ContentHeight = string.Empty;
        public string Width = string.Empty;
        public string Left = string.Empty;
        public string Top = string.Empty;
    }

    /// <summary>
    /// widget数据
    /// </summary>
    public class FuturesDiyWidgetJsonData
    {
        public string Config { get; set; }
        public string Name = string.Empty;
    }

    /// <summary>
    /// 自定义画面布局配置管理
    /// </summary>
    public class FuturesDiyLayoutManager
    {
        /// <summary>
        /// Guards only instance creation in GetInstance; the file methods take no lock.
        /// </summary>
        private static readonly object lockObject = new object();
        private static FuturesDiyLayoutManager instance = null;
        /// <summary>
        /// Overwritten by each WriteJson or ReadJson call with the last path used.
        /// </summary>
        private string filePath = string.Empty;
        /// <summary>
        /// Static and set once, inside GetInstance, from the account in the current token at that
        /// moment; later calls keep that folder.
        /// </summary>
        private static string directory = string.Empty;

        public FuturesDiyLayoutManager()
        {
        }

        /// <summary>
        /// The outer check avoids locking after the first call; the inner one stops two threads
        /// that both passed the outer check from each creating an instance.
        /// </summary>
        public static FuturesDiyLayoutManager GetInstance()
        {
            if (instance == null)
            {
                lock (lockObject)
                {
                    if (instance == null)
                    {
                        instance = new FuturesDiyLayoutManager();

                        //根据账号获取文件夹
                        string accountNum = NewProtocol.CurrentToken.Info.Account;
                        // users/accountNum/FuturesDiy/DiyLayout
                        directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users\\" + accountNum + "\\FuturesDiy\\DiyLayout");
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// 将数据写入json文件
        /// </summary>
        /// <param name="text">json字符串</param>
        /// <param name="fileName">文件名称</param>
        public void WriteJson(string text, string fileName)
        {
            try
            {
                // CreateDirectory also creates missing parent folders such as users and the
                // account folder.
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                filePath = Path.Combine(directory, fileName + ".json");
                // FileMode.Create truncates an existing file, so each call replaces the whole
                // layout; WriteLine adds a trailing line break.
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
        /// 读取画布布局文件
        /// </summary>
        /// <param name="fileName"></param>
        public string ReadJson(string fileName)
        {
            // Stays empty when the file is missing or an exception is thrown, so callers get empty
            // text in both cases, and reading still creates the folder.
            string result = string.Empty;
            try
            {
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                filePath = Path.Combine(directory, fileName + ".json");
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
        /// 读取系统布局
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public string ReadSystemLayoutJson(string fileName)
        {
            string result = string.Empty;
            try
            {
                // System layouts sit under the install directory and are never created here; a
                // missing folder or file yields empty text, and read errors are logged.
                string sysDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"res\FutureDiy\SystemTemplate\LayOut");
                if (!Directory.Exists(sysDirectory))
                {
                    return result;
                }

                string sysFilePath = Path.Combine(sysDirectory, fileName + ".json");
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
        /// Uses the same folder and .json naming as WriteJson; a missing file is ignored, but a
        /// deletion error reaches the caller.
        /// </summary>
        public void DeleteLayoutFile(string fileName)
        {
            if (File.Exists(Path.Combine(directory, fileName + ".json")))
            {
                File.Delete(Path.Combine(directory, fileName + ".json"));
            }
        }
    }
}
