/*
 * Holds one DIY template entry for binding: the ID is a plain field that bindings are never told
 * about, while the name, numeric template type and URL are properties whose setters hand the new
 * value, the backing field and a lambda naming the property to the base class's OnPropertyChanged
 * helper.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Hevo.Sdk;
using Hevo.UI;
using Hevo.CompositeControl;
using Newtonsoft.Json;
using Hevo.UI.Controls;
using Hevo.Common;
using Ths.Sdk;

namespace Product.FuturePro
{
    public class DiyTemplateItem : Ths.Sdk.NotifyPropertyChanged
    {
        public string TemplateID;
        public DiyTemplateItem(string _templateID, string _name, int _templateType, string _templateUrl)
        {
            // Name, TemplateType and TemplateUrl are assigned through their properties, so
            // construction goes through the same change helper as later edits.
            TemplateID = _templateID;
            Name = _name;
            TemplateType = _templateType;
            TemplateUrl = _templateUrl;
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { base.OnPropertyChanged<string>(value, ref name, () => this.Name); }
        }
        private int templateType;
        public int TemplateType
        {
            get { return templateType; }
            set { base.OnPropertyChanged<int>(value, ref templateType, () => this.TemplateType); }
        }
        private string templateUrl;
        public string TemplateUrl
        {
            get { return templateUrl; }
            set { base.OnPropertyChanged<string>(value, ref templateUrl, () => this.TemplateUrl); }
        }
    }
}
