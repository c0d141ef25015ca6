// Stand-in for the DevComponents WPF ribbon library (DevComponents.WpfRibbon): a ribbon button
// showing its image above its header text. With a command and no parameter of its own it hands its
// command an IButtonCommandParameter, through which CanExecute can check the button.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevComponents.WPF.Windows;

namespace DevComponents.WpfRibbon
{
    public class ButtonDropDown : Button
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(ButtonDropDown));
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(object), typeof(ButtonDropDown));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public object Image
        {
            get { return GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        private class CheckParameter : IButtonCommandParameter
        {
            private readonly ButtonDropDown button;
            private bool valueChanged;

            public CheckParameter(ButtonDropDown owner)
            {
                button = owner;
            }

            public bool IsChecked { get; set; }

            public bool ValueChanged
            {
                get { return valueChanged; }
                set
                {
                    valueChanged = value;
                    // A checked button shows its header in bold.
                    if (value) button.FontWeight = IsChecked ? FontWeights.Bold : FontWeights.Normal;
                }
            }
        }

        public ButtonDropDown()
        {
            SetCurrentValue(CommandParameterProperty, new CheckParameter(this));
            StackPanel face = new StackPanel();
            ContentPresenter image = new ContentPresenter { HorizontalAlignment = HorizontalAlignment.Center };
            image.SetBinding(ContentPresenter.ContentProperty, new Binding("Image") { Source = this });
            ContentPresenter header = new ContentPresenter { HorizontalAlignment = HorizontalAlignment.Center };
            header.SetBinding(ContentPresenter.ContentProperty, new Binding("Header") { Source = this });
            face.Children.Add(image);
            face.Children.Add(header);
            Content = face;
            Margin = new Thickness(1);
        }
    }
}
