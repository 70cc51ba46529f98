/*
 * Checks the about box's view model through its public surface. It records the names it announces
 * and whether it asks to close, calls Initialize with a folder, then reads back the shown values.
 */
using System.Collections.Generic;
using Calrito.Opc.Client.AboutBox;
using Xunit;

namespace Calrito.Opc.Client.Tests
{
    /// <summary>The about box's view model (its module registers it beside its WPF view, which does not load here).</summary>
    public class AboutBoxTests
    {
        [Fact]
        public void InitializeFillsTheShownValuesAndCloseAsksTheViewToClose()
        {
            var aboutBox = new AboutBoxViewModel();
            var changed = new List<string>();
            // Every announced property name is kept, repeats included, so the subset check below
            // can see which properties were raised.
            aboutBox.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            bool closeRequested = false;
            aboutBox.CloseViewRequested += (sender, e) => closeRequested = true;

            // The folder passed here is what Location must show afterwards; the other values do
            // not come from this argument.
            aboutBox.Initialize(@"C:\Program Files\Calrito");

            Assert.Equal("Calrito OPC UA Client SDK", aboutBox.Product);
            Assert.Equal("2.30.0.24763", aboutBox.Version);
            Assert.Equal("© 2022 Calrito Industrial Automation GmbH", aboutBox.Copyright);
            Assert.Equal("2022/01/13 15:31:32", aboutBox.ReleaseDate);
            Assert.Equal(@"C:\Program Files\Calrito", aboutBox.Location);
            // Subset passes when each of the five names was announced at least once; other names
            // may also appear.
            Assert.Subset(new HashSet<string>(changed), new HashSet<string> { "Product", "Version", "Copyright", "ReleaseDate", "Location" });
            // The parameter is null because closing needs none; executing must raise
            // CloseViewRequested, which the view would answer by closing.
            aboutBox.CloseCommand.Execute(null);
            Assert.True(closeRequested);
        }
    }
}
