/*
 * Markup extension that turns a language identifier into a one-way binding on
 * CMediaResources.languageStrings, so XAML text follows that object's change notifications rather
 * than being fixed at load. The identifier is placed in the indexer path, e.g. "strOverviewTAG"
 * gives the path LanguageString[strOverviewTAG], and the binding's own ProvideValue produces the
 * result for the target.
 */
using IXRIRIO.StandardTrovis5007_TV4;
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace IXRIRIO.Trovis5007_TV4.UserDatabase.Views
{
    /// <summary>
    /// Language Resource
    /// </summary>
    public class CLanguageResourceExtension : MarkupExtension
    {
        /********************************************************************
        properties
        ********************************************************************/

        public string languageId { get; set; }

        /********************************************************************
        function members
        ********************************************************************/

        public override Object ProvideValue(IServiceProvider a_serviceProvider)
        {
            Binding l_binding = new Binding("LanguageString[" + languageId + "]")
            {
                Source = CMediaResources.languageStrings,
                Mode = BindingMode.OneWay
            };

            return l_binding.ProvideValue(a_serviceProvider);
        }
    }
}
