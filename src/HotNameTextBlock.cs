/*
 * Shows a security's name. Assigning a different security starts an asynchronous realtime request
 * for its name field, and the language-adjusted result goes into Text. Failures are logged and
 * leave the text as it was.
 */
using Ths.Sdk;
using Hevo.Core;
using Hevo.Core.Extension;
using Hevo.Interface;
using Hevo.UI.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Product.FuturePro
{
    /// <summary>
    /// 板块页，板块名称
    /// </summary>
    public class HotNameTextBlock : Hotnametext, ISecuritySettable, IGroupable, ISecondCastGroup
    {
        private Security _se;
        private readonly List<QuoteField> _fields = new() { QuoteFields.security_name };
        public HotNameTextBlock() : base()
        {
        }

        public Security security
        {
            get { return _se; }
            set
            {
                // Assigning the same security again does nothing, so no duplicate request is sent.
                if (_se == value)
                    return;

                _se = value;
                doSecurityRequest();
            }
        }

        /// <summary>
        /// do securityRequest
        /// </summary>
        private async void doSecurityRequest()
        {
            try
            {
                // A null or bad security returns before any request and keeps the current text.
                if (Security.IsNullOrBad(_se))
                    return;

                var reply = await DataCenterWrap.RequestRealtimeV2(_se, _fields);
                var replyData = new RealtimeReplyData(reply);
                reply.Reset();

                // If the reply has no entry for this security, Text keeps its previous value.
                if (!replyData.data.ContainsKey(_se))
                    return;

                var securityName = replyData.data[_se][QuoteFields.security_name].ValueAsString();
                Text = Hevo.UI.Theme.Languages.GetCurrentLanguageText(securityName, false);
            }
            catch (Exception ex)
            {
                // The method is async void, so this catch is the only place its exceptions are
                // handled.
                Hevo.Util.APMLogger.AddQuoteExceptionAndLocal(ex, "HotNameTextBlock.doSecurityRequest", "");
            }
        }

        protected WidgetGroup _secondCastGroup = Hevo.Interface.WidgetGroups.Standalone;
        public WidgetGroup SecondCastGroup
        {
            get { return _secondCastGroup; }
            set
            {
                _secondCastGroup = value;
            }
        }

        /// <summary>
        /// The getter always reports InLayout and any assignment is ignored.
        /// </summary>
        public WidgetGroup CastGroup
        {
            get => WidgetGroups.InLayout;
            set
            {
            }
        }
    }
}
