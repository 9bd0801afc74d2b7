/*
 * Gives each bound item either an add-button style or an image style, based on a boolean
 * IsAddButton property that it reads through reflection.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.ThemeLibrary.TemplateSelector
{
    public class UploadAlbumTemplateSelector : StyleSelector
    {
        public Style AddButtonTemplate { get; set; }
        public Style ImageTemplate { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            // A null item throws here.
            var type = item.GetType();
            bool isAddButton = false;
            var propertyInfos = type.GetProperties();
            foreach (var info in propertyInfos)
            {
                // Items with no public IsAddButton property are treated as images. A property
                // whose value is not a bool makes the cast throw.
                if (info.Name == "IsAddButton")
                {
                    isAddButton = (bool)info.GetValue(item, null);
                    break;
                }
            }

            // A true flag selects AddButtonTemplate; false, or a missing property, selects
            // ImageTemplate.
            if (isAddButton)
            {
                return AddButtonTemplate;
            }
            else if (!isAddButton)
            {
                return ImageTemplate;
            }

            return null; 
        }
    }
}
