/*
 * Describes one tool widget and takes all of its data in a single constructor call. Name, Url,
 * HoverUrl, Opacity and NoticeVisibility are bindable, and each setter passes the value, the
 * backing field and a property-naming lambda to the base class's OnPropertyChanged helper. The
 * trade flag, the widget keys, the contact-search flag and the four size values are plain public
 * fields, so later changes to them are not announced to bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Hevo.Sdk;
using Hevo.UI;
using Hevo.CompositeControl;
using Newtonsoft.Json;
using Hevo.UI.Controls;
using Ths.Sdk;
using System.Windows.Threading;

namespace Product.FuturePro
{
    public class DiyToolWidgetItem : Ths.Sdk.NotifyPropertyChanged
    {
        public DiyToolWidgetItem(string name, string url, string hoverUrl,
                                bool isTradeWidget, string widgetKeys, bool needSearchContact,
                                double minHeight, double minWidth, double height, double width,
                                Visibility noticeVisibility = Visibility.Hidden)
        {
            this.Name = name;
            this.Url = url;
            this.HoverUrl = hoverUrl;
            this.IsTradeWidget = isTradeWidget;
            this.WidgetKeys = widgetKeys;
            this.NeedSearchContact = needSearchContact;
            // The minimum and default sizes are stored exactly as given, with no check of one
            // against the other.
            this.MinHeight = minHeight; this.MinWidth = minWidth; this.Height = height; this.Width = width;
            // The notice stays Hidden when the caller omits the argument, which matches the
            // field's own initializer.
            this.NoticeVisibility = noticeVisibility;
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { base.OnPropertyChanged<string>(value, ref name, () => this.Name); }
        }

        private string url;
        public string Url
        {
            get { return url; }
            set { base.OnPropertyChanged<string>(value, ref url, () => this.Url); }
        }

        private string hoverUrl;
        public string HoverUrl
        {
            get { return hoverUrl; }
            set { base.OnPropertyChanged<string>(value, ref hoverUrl, () => this.HoverUrl); }
        }

        public bool IsTradeWidget;
        public string WidgetKeys;
        public bool NeedSearchContact;
        public double MinHeight, MinWidth, Height, Width;

        /// <summary>
        /// The constructor never sets Opacity, so every new item starts fully opaque at 1 until a
        /// caller changes it.
        /// </summary>
        private double opacity = 1;
        public double Opacity
        {
            get { return opacity; }
            set
            {
                base.OnPropertyChanged<double>(value, ref opacity, () => this.Opacity);
            }
        }

        private Visibility noticeVisibility = Visibility.Hidden;
        public Visibility NoticeVisibility
        {
            get { return noticeVisibility; }
            set
            {
                base.OnPropertyChanged(value, ref noticeVisibility, () => this.NoticeVisibility);
            }
        }
    }
}
