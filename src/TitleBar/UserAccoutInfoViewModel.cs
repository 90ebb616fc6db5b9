/*
 * Builds the data for the title bar's account panel. This covers level-2 rows for several product
 * groups plus a SmartTrade row, a list of extra subscriptions with days left, and the label and
 * width of a realtime-quote order button. UpdateInformation does the work on a background task: it
 * loads the level-2 enable config, builds rows with NewAccountInformation, fills due dates through
 * DoFurtureLeftDaysInfo and SetDueDays, publishes both collections, and then sets the button. The
 * button step reads OuterDiseInfoList, so it must follow the publishing. A refresh runs at
 * construction and on the payment service's day-left event, and the server-time handler calls
 * ForceUpdateDaylefts once more than three hours have passed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using Microsoft.VisualBasic;
using Ths.Sdk;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.Util;
using Hevo.Core.Protocols;
using Hevo.UI;
using Hevo.Cbas;
using Hevo.BusinessModule;
using System.Windows.Media;
using static System.Net.WebRequestMethods;
using System.Windows.Controls;
using Hevo.Interface;

namespace Product.FuturePro.TitleBar
{
    public class UserAccoutInfoViewModel : NotifyPropertyChanged
    {
        private ObservableCollection<AccountInformation> accoutInfoList;

        private  ObservableCollection<OuterdiseModel> _outerDiseInfoList;

        private string _CMERealTimeButtonName;
        /// <summary>
        /// Public backing field for CMRButtonWidth. Writing it directly skips the change
        /// notification that the property setter raises.
        /// </summary>
        public int _CMRButtonWidth;


        /// <summary>
        /// Starts from the local clock at construction; after the first three-hour trigger it is
        /// reset from server time.
        /// </summary>
        private DateTime _startTime = DateTime.Now;
        public UserAccoutInfoViewModel()
        {
            // The command parameter must be the clicked Button, because ClickButton reads the row
            // from its DataContext.
            OrderCommand = new RelayCommand(null, o => { ClickButton(o); });
            CMEPurchaseOrOrderCommand = new RelayCommand(null, (obj) => { CMEPurchaseOrOrderClickEvent(); });
            Level2OnlinePaymentService.UpdateDayLeftsEventHandler += OnlinePaymentService_UpdateDayLeftsEventHandler;
            DateTimeService.DataTimeChange += DateTimeService_DataTimeChange;
            // Discarded read that only touches the realtime service's Instance during
            // construction.
            _ = CMERealtimeService.Instance;
            // Runs asynchronously, so AccoutInfoList and OuterDiseInfoList stay null until the
            // background task assigns them.
            UpdateInformation();
        }

        public ObservableCollection<AccountInformation> AccoutInfoList
        {
            get => accoutInfoList;
            set => base.OnPropertyChanged(value, ref accoutInfoList, nameof(AccoutInfoList));
        }

        public RelayCommand OrderCommand { get; set; }

        public RelayCommand PurchaseRecordQueryCommand { get; set; }

        public ObservableCollection<OuterdiseModel> OuterDiseInfoList
        {
            get => _outerDiseInfoList;
            set => base.OnPropertyChanged(value, ref _outerDiseInfoList, nameof(OuterDiseInfoList));
        }
        public string CMERealTimeButtonName
        {
            get => _CMERealTimeButtonName;
            set => base.OnPropertyChanged(value, ref _CMERealTimeButtonName, nameof(CMERealTimeButtonName));
        }

        public int CMRButtonWidth
        {
            get => _CMRButtonWidth;
            set => base.OnPropertyChanged(value, ref _CMRButtonWidth, nameof(CMRButtonWidth));
        }
        public RelayCommand CMEPurchaseOrOrderCommand { get; set; }
        private void OnlinePaymentService_UpdateDayLeftsEventHandler()
        {
            UpdateInformation();
        }
        private void DateTimeService_DataTimeChange(DateTime obj)
        {
            // Uses a strict comparison. For example, with a start of 09:00, server time 12:00:00
            // does nothing, while 12:00:01 resets the start to 12:00:01 and forces an update.
            if (DateTimeService.ServerTime - _startTime > new TimeSpan(3, 0, 0))
            {
                _startTime = DateTimeService.ServerTime;
                Level2OnlinePaymentService.ForceUpdateDaylefts();
            }
        }
        private void ClickButton(Object o)
        {
            CbasControl.SendActionAnywhere(25056, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.CbasBuryingNone, null, new string[] { "用户页订购" });
            var btn = o as Button;
            var isLevel2 = false;
            // Row data comes from the button's DataContext. IsLevel2 holds a Visibility name, and
            // "Visible" marks a row already holding level-2, which is passed as isLevel2 together
            // with the row Id.
            var dataContext = (btn as FrameworkElement).DataContext as AccountInformation;
            if (dataContext.IsLevel2 == "Visible")
            {
                isLevel2 = true;
            }
            Level2OnlinePaymentService.Instance.ActiveLevel2(dataContext.Id, false, isLevel2,btn.GetOwnerWindow());
        }

        private void CMEPurchaseOrOrderClickEvent()
        {
            // isOrder is true when at least one extra subscription row was published by
            // UpdateInformation.
            var isOrder = OuterDiseInfoList.Count > 0;
            CbasControl.SendActionAnywhere(25312, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.CbasBuryingNone, null, new string[] { "用户页订购","CME实时行情" , CMERealTimeButtonName });
            CMERealtimeService.Instance.ActiveCMERealTime(isOrder,"PCaddService", string.Empty);
           

        }
    
        private void UpdateInformation()
        {
            try
            {
                Task.Run(async () => {
                    // Must finish before the rows are built, because NewAccountInformation reads
                    // the DLL2Enable, ZZL2Enable, GZL2Enable and GoldL2Enable flags.
                    await Level2OnlinePaymentService.Instance.GetL2EnableConfigAsync();
                    List<AccountInformation> UserAccoutInfoViewModelList = new List<AccountInformation>();
                    var outerdiseModels = new List<OuterdiseModel>();
                   // The order of the Add calls is the display order. Every row gets
                   // BorderVisibility true except the final SmartTrade row.
                   var accountInfoViewModel = NewAccountInformation("Product.ZhengShangFutures");
                    accountInfoViewModel.BorderVisibility = true;
                    UserAccoutInfoViewModelList.Add(accountInfoViewModel);
                    AccountInformation AccountInformationGold = NewAccountInformation("Product.Gold");
                    AccountInformationGold.BorderVisibility = true;
                    UserAccoutInfoViewModelList.Add(AccountInformationGold);
                    AccountInformation AccountInformationDLFutures = NewAccountInformation("Product.DaShangFutures");
                    AccountInformationDLFutures.BorderVisibility = true;
                    UserAccoutInfoViewModelList.Add(AccountInformationDLFutures);
                    AccountInformation AccountInformationGZFutures = NewAccountInformation("Product.GuangFutures");
                    AccountInformationGZFutures.BorderVisibility = true;
                    UserAccoutInfoViewModelList.Add(AccountInformationGZFutures);
                    accountInfoViewModel = NewAccountInformation("Product.NegotiableSecurity");
                    UserAccoutInfoViewModelList.Add(accountInfoViewModel);
                    accountInfoViewModel.BorderVisibility = true;
                    accountInfoViewModel = NewAccountInformation("SmartTrade");
                    accountInfoViewModel.BorderVisibility = false;
                    UserAccoutInfoViewModelList.Add(accountInfoViewModel);

                    // Fills DueDate and LeftDays on matching rows and appends extra subscription
                    // rows to outerdiseModels before either list is published.
                    await DoFurtureLeftDaysInfo(UserAccoutInfoViewModelList, outerdiseModels);
                  
                    // Replaces both collections rather than editing them, so bindings receive the
                    // complete lists in one property change each.
                    AccoutInfoList = new ObservableCollection<AccountInformation>(UserAccoutInfoViewModelList);
                    OuterDiseInfoList = new ObservableCollection<OuterdiseModel>(outerdiseModels);
                 
                    // Kept after the assignment above because SetCMRRealtimeOrderButton reads
                    // OuterDiseInfoList.Count.
                    await SetCMRRealtimeOrderButton();
                    
                });
            }
            catch (Exception ex)
            {
                // Logs failures raised while the task is being started.
                LogHelper.Quote.LogError("增值服务更新出错，错误：" + ex.ToString());
            }

        }

        /// <summary>
        /// Builds one row. Name is the resource text plus "Level2", except for SmartTrade; a
        /// missing resource gives null, so the name becomes just "Level2".
        /// </summary>
        private  AccountInformation NewAccountInformation(string nameResourceCode)
        {
            var accountInformation = new AccountInformation();
            var name = Application.Current.Resources[nameResourceCode]?.ToString();
            if (nameResourceCode != "SmartTrade")
            {
                accountInformation.Name = (name + "Level2");
            }
            else
            {
                accountInformation.Name = name;
            }
                
            var tooltip = Application.Current.Resources["Product.Level2.ListItemTooltip"]?.ToString();
            // Each known key sets Id, IsLevel2 from the passport and, where an enable flag exists,
            // ShowButton and ToolTip. NegotiableSecurity gets no Id, and SmartTrade gets no
            // ShowButton or ToolTip.
            switch (nameResourceCode)
            {
                case "Product.NegotiableSecurity":
                    accountInformation.IsLevel2 = Visibility.Collapsed.ToString();
                    accountInformation.ShowButton = Visibility.Collapsed.ToString();
                    accountInformation.ToolTip = "";
                    break;
                    //大商 
                case  "Product.DaShangFutures":
                    accountInformation.Id = "409";
                    accountInformation.IsLevel2 = Ths.Sdk.NewProtocol.CurrentToken.AuthPassport.IsDLFutureLevel2 ? Visibility.Visible.ToString() :Visibility.Collapsed.ToString();
                    if (Level2OnlinePaymentService.Instance.DLL2Enable)
                    {
                        accountInformation.ShowButton = Visibility.Visible.ToString();
                        // The tooltip resource is a format string with the product name as {0}. If
                        // that resource is missing, string.Format throws on the null format.
                        accountInformation.ToolTip = string.Format(tooltip, name);
                    }
                    else
                    {
                        accountInformation.ShowButton = Visibility.Collapsed.ToString();
                        accountInformation.ToolTip = "";
                        }
                    break;
                case  "Product.ZhengShangFutures":
                    accountInformation.Id = "410";
                    accountInformation.IsLevel2 = Ths.Sdk.NewProtocol.CurrentToken.AuthPassport.IsZZFutureLevel2 ? Visibility.Visible.ToString() : Visibility.Collapsed.ToString();
                    if (Level2OnlinePaymentService.Instance.ZZL2Enable)

                        {
                        accountInformation.ShowButton = Visibility.Visible.ToString();
                        accountInformation.ToolTip = string.Format(tooltip, name);
                        }
                    else
                    {
                        accountInformation.ShowButton = Visibility.Collapsed.ToString();
                        accountInformation.ToolTip = "";
                    }
                    break;
                    //广州 
                case "Product.GuangFutures":
                    accountInformation.Id = "498";
                    accountInformation.IsLevel2 = Ths.Sdk.NewProtocol.CurrentToken.AuthPassport.IsGZFutureLevel2 ? Visibility.Visible.ToString() : Visibility.Collapsed.ToString();
                    if(Level2OnlinePaymentService.Instance.GZL2Enable)
                     {accountInformation.ShowButton = Visibility.Visible.ToString();
                        accountInformation.ToolTip = string.Format(tooltip, name);
                    }
                    else
                    {
                        accountInformation.ShowButton = Visibility.Collapsed.ToString();
                        accountInformation.ToolTip = "";
                    }
                    break;
                case "Product.Gold" :
                    accountInformation.Id = "411";
                    accountInformation.IsLevel2 = Ths.Sdk.NewProtocol.CurrentToken.AuthPassport.IsIndexFutureLevel2 ? Visibility.Visible.ToString() : Visibility.Collapsed.ToString();
                    if (Level2OnlinePaymentService.Instance.GoldL2Enable)
                    {
                        accountInformation.ShowButton =Visibility.Visible.ToString();
                        accountInformation.ToolTip = string.Format(tooltip, name);
                    }
                    else
                    {
                        accountInformation.ShowButton = Visibility.Collapsed.ToString();
                        accountInformation.ToolTip = "";
                    }
                    break;
                case "SmartTrade":
                        accountInformation.Id = "412";
                        accountInformation.IsLevel2 = Ths.Sdk.NewProtocol.CurrentToken.AuthPassport.IsIndexFutureLevel2 ? Visibility.Visible.ToString() : Visibility.Collapsed.ToString();
                    break;
            }

                
            // Rows already holding level-2 get the renew text, and any tooltip set above is
            // cleared. All other rows, such as NegotiableSecurity with IsLevel2 "Collapsed", get
            // the order text.
            if (accountInformation.IsLevel2 == Visibility.Visible.ToString())
            {
                accountInformation.Order = Application.Current.Resources["Product.Level2.Renew"]?.ToString();
                accountInformation.ToolTip = "";
            }
                
            else
            {
                accountInformation.Order = Application.Current.Resources["Product.Level2.Order"]?.ToString();
            }
            return accountInformation;
        }


        private async Task DoFurtureLeftDaysInfo(List<AccountInformation> accountInfoList, List<OuterdiseModel> outerdiseModels)
        {
            try
            {

                // One request covers all listed codes. Timestamps in the reply are Unix
                // milliseconds, and currentTimestamp serves as "now" so days left follow the
                // server clock.
                var leftDays = await Level2OnlinePaymentService.Instance.DoFurtureLeftDaysInfo("409,410,411,498,501,502,503");


                Dictionary<string, string> codeAndName = new Dictionary<string, string>()
                {
                    {"500","Product.CME" },
                    {"501","Product.CBOT" },
                    {"502","Product.COMEX" },
                    {"503","Product.NYMEX" }
                };
                // A null reply, data or product list leaves both lists as built, with no due dates
                // set.
                if (leftDays != null && leftDays.data != null)
                {
                    DateTime nowtimr = HevoHelper.UnixMilliTimeStampToDateTime(leftDays.data.currentTimestamp);
                    if (leftDays.data.products != null)
                    {
                        foreach (var item in leftDays.data.products)
                        {
                            // Products with a zero or negative deadline are skipped entirely.
                            if (item.deadTimestamp > 0)
                            {
                                var deadtime = HevoHelper.UnixMilliTimeStampToDateTime(item.deadTimestamp);
                                // TimeSpan.Days truncates toward zero. So 10 days 23 hours gives
                                // 10, which is not over 10 and takes the red colour, and 12 hours
                                // past expiry gives 0.
                                var temon = deadtime - nowtimr;
                                var dueDate = deadtime.ToString("yyyy-MM-dd HH:mm:ss");
                                // A code matching a row Id updates that row. Otherwise, a code
                                // found in codeAndName becomes an extra row, and any other code is
                                // dropped.
                                if (SetDueDays(accountInfoList, item.sid, dueDate, temon))
                                {
                                    continue;
                                }
                                else
                                {
                                    if (codeAndName.ContainsKey(item.sid))
                                    {
                                        var ouders = new OuterdiseModel();
                                        ouders.Name = Application.Current.Resources[codeAndName[item.sid]]?.ToString();
                                        ouders.LeftDays = temon.Days;
                                        // More than 10 days takes C3 and 0–10 takes Red6. A
                                        // negative count is skipped, so expired extra
                                        // subscriptions are not listed.
                                        if (temon.Days > 10)
                                            ouders.LeftDaysColor = Theme.Brushes[BrushKeys.C3];
                                        else if (temon.Days >= 0)
                                            ouders.LeftDaysColor = Theme.Brushes[BrushKeys.Red6];
                                        else
                                            continue;
                                        outerdiseModels.Add(ouders);
                                    }
                                   
                                }
                            }
                        }
                    }
                 
                }
            }
            catch (Exception ex)
            {
                // Entries added before an exception stay in the lists, and UpdateInformation still
                // publishes them.
                APMLogger.AddQuoteExceptionAndLocal(ex, "UserAccoutInfoViewModel.DoFurtureLeftDaysInfo", "获得level2权限剩余天数出错，错误:" + ex.ToString());
            }
        }

        /// <summary>
        /// Uses the first row whose Id equals the code and returns whether one was found. Rows with
        /// no Id never match. Negative days are stored here with the red colour rather than
        /// skipped.
        /// </summary>
        private bool SetDueDays(List<AccountInformation> accountInfoList, string code, string duedate, TimeSpan leftDays)
        {
            var current = accountInfoList.Find(x => x.Id == code);
            if (current != null)
            {
                current.DueDate = duedate;
                current.LeftDays = leftDays.Days;
                if (leftDays.Days > 10)
                    current.LeftDaysColor = Theme.Brushes[BrushKeys.C3];
                else
                    current.LeftDaysColor = Theme.Brushes[BrushKeys.Red6];
                return true;
            }
            return false;
            
           
        }

        /// <summary>
        /// Decides the button from the operation config. Unavailable, or a Value other than "1",
        /// "2" or "3", gives width 0. For "2" or "3", when the service was never used and none of
        /// the four realtime passport flags is set, the button shows the free-to-claim label at
        /// width 70. Otherwise "2" gives width 0, and the rest show renew or order at width 42.
        /// </summary>
        private async Task SetCMRRealtimeOrderButton()
        {
            var CmeConfig = await Hevo.Util.OperationManager.Getinstance().GetOperationConfig(FutureOperationType.CME);

            if (CmeConfig?.IsAvailable == 1)
            {
                if (CmeConfig?.Value == "2" || CmeConfig?.Value == "1" || CmeConfig?.Value == "3")
                {
                    var isUsed = await CMERealtimeService.Instance.GetWasUsedRealtime();
                    if ((CmeConfig?.Value == "2" || CmeConfig?.Value == "3") && !isUsed && !Ths.Sdk.NewProtocol.CurrentToken.AuthPassport.IsCOMEXRealtime && !Ths.Sdk.NewProtocol.CurrentToken.AuthPassport.IsCBOTRealtime && !Ths.Sdk.NewProtocol.CurrentToken.AuthPassport.IsNYMEXRealtime && !Ths.Sdk.NewProtocol.CurrentToken.AuthPassport.IsCMERealtime)
                    {
                        CMERealTimeButtonName = Application.Current.Resources["CMERealtime.FreeToClaim"]?.ToString();
                        CMRButtonWidth = 70;
                    }
                    else if (CmeConfig?.Value == "2")
                    {

                        // Only the width changes here; CMERealTimeButtonName keeps whatever value
                        // it already had.
                        CMRButtonWidth = 0;
                    }
                    else
                    {
                        // Example: Value "3" with isUsed true reaches this branch and shows the
                        // renew label if any extra subscription row was listed, or the order label
                        // if none was.
                        if (OuterDiseInfoList.Count > 0)
                        {
                            CMERealTimeButtonName = Application.Current.Resources["Product.Level2.Renew"]?.ToString();
                        }
                        else
                        {
                            CMERealTimeButtonName = Application.Current.Resources["Product.Level2.Order"]?.ToString();
                        }
                        CMRButtonWidth = 42;
                    }
                }
                else
                {
                    CMRButtonWidth = 0;
                }
            }
            else
            {
                CMRButtonWidth = 0;
            }
        }
    }
}
