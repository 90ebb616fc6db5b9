/*
 * Orders securities by where their contract family appears in a MaincontractInfo list. Each
 * KindSecurity is built from one Security and that list, and records two positions and a suffix.
 * CompareTo then sorts by group, then by position, then by suffix. mainCompare treats contract
 * entries as equal when their maininfo matches, so the list can be cut down to one entry per
 * group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hevo.Core;
using Hevo.UI;
using Hevo.UI.Theming;
using Hevo.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using Ths.Sdk;

namespace Product.FuturePro
{
    public class mainCompare : IEqualityComparer<maincontractInfo>
    {
        public bool Equals(maincontractInfo x, maincontractInfo y)
        {
            return x.maininfo == y.maininfo;
        }
        public int GetHashCode(maincontractInfo obj)
        {
            // Every object hashes to 0, so Distinct puts all entries in one bucket and Equals
            // alone decides which are duplicates.
            return 0;
        }
    }
    public class KindSecurity : IComparable<KindSecurity>
    {
        public int smallkind;
        public int bigkind;
        public string num;
        public Security _security = Security.BadSecurity;

        public KindSecurity(Security secutity, MaincontractInfo Info)
        {
            _security = secutity;
            var code = _security.Code.ToString();
            var tempstr = Hevo.Util.StringHelperClass.GetTypeStr(code);
            // Matches on the first entry whose contract yields the same type string as this
            // security's code.
            var item = Info.listitem.FirstOrDefault(o => Hevo.Util.StringHelperClass.GetTypeStr(o.maincontract).Equals(tempstr));
            if (item == null)
            {
                // With no match, bigkind keeps 0 and num stays null; any caller must allow for
                // these unfilled values.
                smallkind = -100;
                return;
            }
            smallkind = Info.listitem.IndexOf(item);
            // Gives the index among groups in the order they first appear; e.g. entries with
            // maininfo A, A, B give groups A, B, so a B entry gets bigkind 1.
            bigkind = Info.listitem.Distinct(new mainCompare()).ToList().FindIndex(o=>o.maininfo.Equals(item.maininfo));
            // Replace removes every occurrence of the type string, not only a leading one.
            num = code.Replace(tempstr, "");
        }

        public int CompareTo(KindSecurity other)
        {
            if(bigkind > other.bigkind)
            {
                return 1;
            }
            if(bigkind < other.bigkind)
            {
                return -1;
            }
            if(smallkind > other.smallkind)
            {
                return 1;
            }
            if(smallkind < other.smallkind)
            {
                return -1;
            }
            // string.Compare sorts a null num before any string, so securities with no match come
            // first within a tie.
            return string.Compare(num, other.num);
        }
    }
}
