/*
 * Builds a new DataTemplate for each item's runtime type, reusing the visual tree and resources of
 * the shared DaliAddressesAndGroupsDataTemplate found from the container, so addresses and groups
 * share one layout.
 */
namespace lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups
{
    using System.Windows;
    using System.Windows.Controls;


    public class DaliAddressesAndGroupsDataTemplateSelector : DataTemplateSelector
    {

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {

            var element = container as FrameworkElement;
            var templateSource = (DataTemplate)element.FindResource("DaliAddressesAndGroupsDataTemplate");

            //type of the data passed in
            var childType = item.GetType();

            //create a datatemplate for the type
            var template = new DataTemplate(childType);

            //copy required resources
            template.Resources = templateSource.Resources;

            //reuse the visual template of the shared definition
            template.Template = templateSource.Template;
            return template;
        }
    }
}
