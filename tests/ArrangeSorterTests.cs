/*
 * Checks through expected values how ArrangeSorter reads and scales sort values and how
 * DoubleRange measures its bounds. A member is read as a property, then as a field, else as null,
 * and a value that is not a double counts as 0.0. A value becomes its fraction of the way between
 * two bounds.
 */
using System;
using System.Windows;
using System.Windows.Reflection;
using Xunit;

namespace Bing.Tests
{
	public class ArrangeSorterTests
	{
		public class Item
		{
			public double Relevancy { get; set; }

			public string Title = "field";

			public int Count { get; set; }
		}

		[Fact]
		public void GetSortValueReadsAPropertyThenAFieldElseNull()
		{
			Item item = new Item { Relevancy = 0.5 };

			Assert.Equal(0.5, ArrangeSorter.GetSortValue("Relevancy", item));
			Assert.Equal("field", ArrangeSorter.GetSortValue("Title", item));
			Assert.Null(ArrangeSorter.GetSortValue("Missing", item));
		}

		[Fact]
		public void GetDoubleSortValueGivesZeroForAValueThatIsNotADouble()
		{
			Item item = new Item { Relevancy = 0.75, Count = 3 };

			Assert.Equal(0.75, ArrangeSorter.GetDoubleSortValue("Relevancy", item));
			Assert.Equal(0.0, ArrangeSorter.GetDoubleSortValue("Count", item));
		}

		[Fact]
		public void GetProportionalValueForDatesAndNumbers()
		{
			DateTime min = new DateTime(2009, 1, 1);
			DateTime max = new DateTime(2009, 1, 11);

			// CloudArranger passes the bounds as (max, min): dates are measured from the earlier one.
			Assert.Equal(0.3, ArrangeSorter.GetProportionalValue(new DateTime(2009, 1, 4), max, min), 10);
			// Numbers are measured from the lower bound, in either order.
			Assert.Equal(0.5, ArrangeSorter.GetProportionalValue(5.0, 10.0, 0.0));
			Assert.Equal(0.5, ArrangeSorter.GetProportionalValue(150.0, 200.0, 100.0));
			Assert.Equal(0.5, ArrangeSorter.GetProportionalValue(6, 10, 2));
			// Reversed bounds still count from the lower one: (125 - 100) / (200 - 100) = 0.25.
			Assert.Equal(0.25, ArrangeSorter.GetProportionalValue(125L, 100L, 200L));
			// An int value with double bounds gives 0.0, so the value and the bounds must share
			// one type.
			Assert.Equal(0.0, ArrangeSorter.GetProportionalValue(5, 10.0, 0.0));
		}

		[Fact]
		public void DoubleRangeMeasuresItsBounds()
		{
			// Range is the first argument minus Minimum: 5 - 2 = 3, and after Minimum is set to 9
			// it is 5 - 9 = -4.
			DoubleRange range = new DoubleRange(5, 2);
			Assert.Equal(2, range.Minimum);
			Assert.Equal(3, range.Range);

			range.Minimum = 9;
			Assert.Equal(-4, range.Range);
			Assert.Equal(4, range.AbsoluteRange);
		}
	}
}
