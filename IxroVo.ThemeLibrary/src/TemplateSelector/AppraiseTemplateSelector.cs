/*
 * Picks one of three item styles from an integer AppraiseCount property that it reads from the
 * bound item through reflection, so any item type exposing that public property works.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.ThemeLibrary.TemplateSelector
{
    public class AppraiseTemplateSelector : StyleSelector
    {
        public Style AppraiseItemStyle { get; set; }
        public Style AppraiseLessItemStyle { get; set; }
        public Style AppraiseMoreItemStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            // A null item throws here.
            var type = item.GetType();
            int appraiseCount = 0;
            var propertyInfos = type.GetProperties();
            foreach (var info in propertyInfos)
            {
                // Only a public property with this exact name counts; items without one keep a
                // count of zero and get the base style. A non-int property makes the cast throw.
                if (info.Name == "AppraiseCount")
                {
                    appraiseCount = (int)info.GetValue(item, null);
                    break;
                }
            }

            // Zero selects the base style, 3 the less style and 6 the more style; negative counts
            // also fall into the less branch.
            if (appraiseCount == 0)
            {
                return AppraiseItemStyle;
            }
            else if (appraiseCount <=5)
            {
                return AppraiseLessItemStyle;
            }
            else if (appraiseCount > 5)
            {
                return AppraiseMoreItemStyle;
            }

            return null;
        }
    }
}
