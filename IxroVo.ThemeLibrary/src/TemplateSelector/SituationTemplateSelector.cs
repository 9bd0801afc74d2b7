/*
 * Chooses one of three situation styles from an item's integer AppraiseCount, which it reads
 * through reflection so that any item type with that public property can be styled.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.ThemeLibrary.TemplateSelector
{
    public class SituationTemplateSelector : StyleSelector
    {
        public Style SituationItemStyle { get; set; }
        public Style SituationLessItemStyle { get; set; }
        public Style SituationMoreItemStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            // A null item throws here.
            var type = item.GetType();
            int appraiseCount = 0;
            var propertyInfos = type.GetProperties();
            foreach (var info in propertyInfos)
            {
                // Items lacking a public AppraiseCount keep a count of zero and get the base
                // style. A property of another type makes the int cast throw.
                if (info.Name == "AppraiseCount")
                {
                    appraiseCount = (int)info.GetValue(item,null);
                    break;
                }
            }

            // The split is at four here, so 4 selects the less style and 5 the more style;
            // negative counts take the less branch.
            if (appraiseCount == 0)
            {
                return SituationItemStyle;
            }
            else if (appraiseCount <=4)
            {
                return SituationLessItemStyle;
            }
            else if (appraiseCount >4)
            {
                return SituationMoreItemStyle;
            }

            return null;
        }
    }
}
