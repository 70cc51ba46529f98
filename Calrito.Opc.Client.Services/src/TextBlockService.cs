using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading;

namespace Calrito.Opc.Client.Services
{
    /// <summary>
    /// TextBlockService
    /// </summary>
    public class TextBlockService
    {
        /// <summary>
        /// IsTextTrimmed key
        /// </summary>
        public static readonly DependencyPropertyKey IsTextTrimmedKey =
            DependencyProperty.RegisterAttachedReadOnly("IsTextTrimmed",         
                                                    typeof(bool),
                                                    typeof(TextBlockService),
                                                    new PropertyMetadata(false));

        /// <summary>
        /// IsTextTrimmed property
        /// </summary>
        public static readonly DependencyProperty IsTextTrimmedProperty =
            IsTextTrimmedKey.DependencyProperty;

        /// <summary>
        /// Constructor of TextBlockService creator
        /// </summary>
        static TextBlockService()
        {
            // A class handler for every TextBlock, including events already handled, keeps
            // IsTextTrimmed current on mouse enter without per-control wiring.
            EventManager.RegisterClassHandler(typeof(TextBlock),
                TextBlock.MouseEnterEvent,
                new RoutedEventHandler(OnTextBlockMouseEnter), true);
        }

        /// <summary>
        /// GetIsTextTrimmed
        /// </summary>
        /// <param name="target">TextBlock</param>
        /// <returns>bool</returns>
        [System.Windows.AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static bool GetIsTextTrimmed(TextBlock target)
        {
            // Read-only attached property; only this class can set it, through the key.
            return (bool)target.GetValue(IsTextTrimmedProperty);
        }

        /// <summary>
        /// OnTextBlockMouseEnter 
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        public static void OnTextBlockMouseEnter(object sender, EventArgs e)
        {

            // Recomputed on every mouse enter, so the value reflects the current size and text.
            TextBlock textBlock = sender as TextBlock;
            if (textBlock != null)
            {
                // Only handle this event when the string is actually trimmed.
                if ((textBlock.TextTrimming != TextTrimming.None) && CalculateIsTextTrimmed(textBlock))
                {
                    SetIsTextTrimmed(textBlock, true);
                }
                else
                {
                    // Cleared when trimming is off or the text fits, so an old true does not
                    // persist after a resize.
                    SetIsTextTrimmed(textBlock, false);
                }
            }
        }

        /// <summary>
        /// SetIsTextTrimmed
        /// </summary>
        /// <param name="target">DependencyObject</param>
        /// <param name="value">bool</param>
        private static void SetIsTextTrimmed(DependencyObject target, bool value)
        {
            // Setting through the key is required because the property is registered read-only.
            target.SetValue(IsTextTrimmedKey, value);
        }

        /// <summary>
        /// CalculateIsTextTrimmed
        /// </summary>
        /// <param name="textBlock">TextBlock</param>
        /// <returns>bool</returns>
        private static bool CalculateIsTextTrimmed(TextBlock textBlock)
        {

            // Set up a typeface based on the given text block
            Typeface typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle,
                                            textBlock.FontWeight, textBlock.FontStretch);

            // Construct a context to determine the actual size which would be needed to
            // render the text without being trimmed.
            FormattedText ft = new FormattedText(textBlock.Text,
                                                Thread.CurrentThread.CurrentCulture,
                                                textBlock.FlowDirection,
                                                typeface, textBlock.FontSize, textBlock.Foreground);

            // Now see if our calculated width exceeds the width of the available display area.
            return ft.Width > textBlock.ActualWidth;
        }
    }
}
