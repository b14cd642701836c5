/*
 * Checks a SelectableEnum built on the error-devices filter: its display name, and that HasValue
 * follows the count the delegate returns each time UpdateDisplayValue runs.
 */
using ScanWinUi.Model;
using Xunit;

namespace ScanWinViewer.Tests
{
    public class FiltersTests
    {
        [Fact]
        public void FilterShowsItsDescriptionAndHasValueOnlyWhileItsCountIsAboveZero()
        {
            // MainViewModel's _lastFilter starts at the default value, which must be AllDevices.
            Assert.Equal(Enums.Filters.AllDevices, default(Enums.Filters));

            int errors = 0;
            var filter = new SelectableEnum(Enums.Filters.ErrorDevices, () => errors, true);
            Assert.Equal("Errors", filter.DisplayName);

            filter.UpdateDisplayValue();
            Assert.False(filter.HasValue);

            // The delegate reads the local through its closure, so the new count is seen at the
            // next UpdateDisplayValue.
            errors = 2;
            filter.UpdateDisplayValue();
            Assert.Equal(2, filter.DisplayValue);
            Assert.True(filter.HasValue);
        }
    }
}
