/*
 * Lays out one security as three left-docked text blocks: code, name and market text. The
 * constructor stores the strings, builds Security from the market and code, then calls setDock,
 * which reads Security.Market. Hong Kong stock codes may be rewritten for display, and arbitrage
 * markets hide the code column.
 */
using System.Windows.Controls;
using System.Windows;
using Hevo.Core;
using Hevo.UI.Controls;
using Hevo.UI;

namespace Product.FuturePro;

internal class ZSDock : DockPanel
{
    private TextBlock code_zs = new()
    {
        Margin = new Thickness(0, 0, 4, 0)
    };
    private TextBlock name_zs = new()
    {
        Margin = new Thickness(0, 0, 4, 0)
    };
    private TextBlock market_zs = new();
    private string czs = string.Empty;
    private string nzs = string.Empty;
    private string mzs = string.Empty;
    private Security _security = Security.BadSecurity;
    private string _market = string.Empty;
    public ZSDock(string czs, string nzs, string mzs, string market)
    {
        this.czs = czs;
        this.nzs = nzs;
        this.mzs = mzs;
        _market = market;
        // This must come before setDock, which reads Security.Market.
        Security = new Security(market, czs);
        setDock();
        // Built from the constructor's czs argument, not from Czs, so Tag keeps the code as given
        // even after setDock rewrites it.
        Tag = new Security(_market, czs);
    }

    private void setDock()
    {
        // Applies only to Hong Kong stock codes longer than three characters that start with "HK".
        if (Czs.Length > 3 && Security.Market.IsOneOf(Markets.HongkongStock))
        {
            if (Czs.Substring(0, 2).Equals("HK"))
            {
                // Replace swaps every "HK", so "HK700" becomes "0700".
                Czs = Czs.Replace("HK", "0");
            }
        }
        this.code_zs.Text = this.Czs;
        this.code_zs.Width = 50;
        // These margins replace the ones set in the field initializers.
        this.code_zs.Margin = new Thickness(10, 0, 0, 5);
        this.code_zs.SetForegroundKey(BrushKeys.SecurityName);

        this.name_zs.Text = this.Nzs;
        this.name_zs.Width = 78;
        this.name_zs.Margin = new Thickness(5, 0, 0, 5);
        this.name_zs.SetForegroundKey(BrushKeys.SecurityName);

        this.market_zs.Text = this.Mzs;
        this.market_zs.Width = 80;
        this.market_zs.Margin = new Thickness(5, 0, 0, 5);
        this.market_zs.SetForegroundKey(BrushKeys.C4);
        if (Security.Market.IsArbitrageMarket())
        {
            this.code_zs.Visibility = Visibility.Collapsed;
            // 78 + 50 = 128, so the name column takes the space of the hidden code column.
            this.name_zs.Width = this.name_zs.Width + 50;
        }
        // Each block docks left, so they run left to right in the order they are added.
        this.Children.Add(this.code_zs);
        DockPanel.SetDock(this.code_zs, Dock.Left);
        this.Children.Add(this.name_zs);
        DockPanel.SetDock(this.name_zs, Dock.Left);
        this.Children.Add(this.market_zs);
        DockPanel.SetDock(this.market_zs, Dock.Left);
    }

    public string Czs
    {
        get { return czs; }
        set { czs = value; }
    }
    public string Nzs
    {
        get { return nzs; }
        set { nzs = value; }
    }
    public string Mzs
    {
        get { return mzs; }
        set { mzs = value; }
    }
    public Security Security
    {
        get { return _security; }
        set { _security = value; }
    }
    public string market
    {
        get { return _market; }
        set { _market = value; }
    }
}
