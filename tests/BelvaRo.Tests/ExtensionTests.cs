/*
 * Checks two extension helpers: building a form-encoded query string from an object's properties,
 * and turning an array into an observable collection.
 */
using BelvaRo.Extensions;
using Xunit;

namespace BelvaRo.Tests
{
    public class ExtensionTests
    {
        class Query
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public string Missing { get; set; }
        }

        [Fact]
        public void QueryStringEncodesValuesAndLeavesOutNulls()
        {
            // Missing is null and so left out; "a&b c" becomes a%26b+c, and the int 2 is written
            // as text.
            string query = new Query { Name = "a&b c", Count = 2 }.GetQueryString();

            Assert.Equal("Name=a%26b+c&Count=2", query);
        }

        [Fact]
        public void NoListGivesNoCollection()
        {
            // A null array gives null rather than an empty collection, and a filled array keeps
            // its order.
            Assert.Null(((int[])null).ToObservableCollection());
            Assert.Equal(new[] { 3, 1 }, new[] { 3, 1 }.ToObservableCollection());
        }
    }
}
