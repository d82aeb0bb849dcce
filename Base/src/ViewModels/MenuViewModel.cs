/*
 * Base for menu entries that pair a caption with arbitrary content, both fixed at construction.
 */
using Ionic.Zip;

namespace lanleLor.Base.ViewModels
{
    public abstract class MenuViewModel
    {
        public string Caption { get; }
        public object Content { get; }

        protected MenuViewModel(string caption, object content)
        {
            Caption = caption;
            Content = content;
        }
    }
}
