/*
 * Holds plain data for account rows and a smaller name/days/colour record, and offers a service
 * that hands out a view model. The model classes have only auto-properties with no logic or
 * checks, so callers set every value. AccountInfoService builds a fresh UserAccoutInfoViewModel on
 * every read, so reads share no state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Text.Json;
using static Product.FuturePro.TitleBar.MemberWindow;

namespace Product.FuturePro.TitleBar
{
    public class AccountInformation
    {
        public string Id
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }
        public string Order
        {
            get;
            set;
        }

        public string DueDate
        {
            get;
            set;
        }

        public int LeftDays
        {
            get;
            set;
        }

        /// <summary>
        /// A WPF Brush is stored next to LeftDays, but nothing here derives the colour from the day
        /// count; callers must keep the two in step.
        /// </summary>
        public Brush LeftDaysColor
        {
            get;
            set;
        }
        /// <summary>
        /// IsLevel2 is a string, not a bool, so it holds whatever text callers assign.
        /// </summary>
        public string IsLevel2
        {
            get;
            set;
        }

        public string ToolTip
        {
            get;
            set;
        }

        /// <summary>
        /// ShowButton is likewise a string, not a bool.
        /// </summary>
        public string ShowButton
        {
            get;
            set;
        }

        public bool BorderVisibility 
        {  
            get; 
            set; 
        }


    }

    public class OuterdiseModel
    {
        public string Name
        {
            get;
            set;
        }

        public int LeftDays
        {
            get;
            set;
        }

        public Brush LeftDaysColor
        {
            get;
            set;
        }


    }


    public class AccountInfoService
    {
        public UserAccoutInfoViewModel UserAccoutInfoViewModel
        {
            // Each get returns a new instance, so two reads never give the same object, and
            // changes made through one read are not seen by the next.
            get {
              return  new UserAccoutInfoViewModel();
            }
        }
    }

}
