/*
 * The GUI's value rules: the colour picker's RGB/HSV conversion, and an editable output as an
 * extension builds it (range, write and reset actions) taking user input and device values.
 */
using System.Collections.Generic;
using lanleLor.GUI.Utils;
using lanleLor.GUI.ViewModels;
using Tests.Core;
using Xunit;

namespace Tests.GUI
{
	public class EditableOutputTests
	{
		/// <summary>
		/// Hue is checked to whole degrees, and S and V to two places. For 64, 64, 191, V is
		/// 191/255 = 0.749 and S is (191-64)/191 = 0.665. The grey row has S 0 and hue 0.
		/// </summary>
		[Theory]
		[InlineData(255, 0, 0, 0, 1.0, 1.0)]
		[InlineData(0, 128, 0, 120, 1.0, 0.502)]
		[InlineData(64, 64, 191, 240, 0.665, 0.749)]
		[InlineData(128, 128, 128, 0, 0.0, 0.502)]
		public void ColorConverterConvertsRgbAndHsvBothWays(byte r, byte g, byte b, double h, double s, double v)
		{
			var fromRgb = new ColorConverter { R = r, G = g, B = b };
			Assert.Equal(h, fromRgb.H, 0);
			Assert.Equal(s, fromRgb.S, 2);
			Assert.Equal(v, fromRgb.V, 2);

			// Converting the computed HSV back must give the original bytes.
			var fromHsv = new ColorConverter { H = fromRgb.H, S = fromRgb.S, V = fromRgb.V };
			Assert.Equal(new[] { r, g, b }, new[] { fromHsv.R, fromHsv.G, fromHsv.B });
		}

		[WindowsPresentationFact]
		public void EditableOutputWritesEnteredValueWithinRangeAndHoldsItUntilReset()
		{
			var written = new List<int>();
			var resets = 0;
			var output = new EditableIntOutputViewModel(new EditableOutputParams<int>
			{
				Range = new MinMax<int>(0, 100),
				Unit = "%",
				RefreshType = Refreshtype.OnlyOnButtonClick,
				WriteValue = written.Add,
				ResetValue = () => resets++
			}) { IsEnabled = true };

			// Write stays disabled until the user changes the value.
			output.SetValue(42.0);
			Assert.Equal(42, output.Value);
			Assert.Equal("42 %", output.ValueViewModel.Text);
			Assert.False(output.ValueViewModel.Write.CanExecute(null));

			// Confirm parses the text with its unit and clamps 150 to the range maximum, 100,
			// marking the value as modified.
			output.ValueViewModel.Confirm.Execute("150 %");
			Assert.Equal(100, output.Value);
			Assert.True(output.ValueViewModel.IsValueModified);

			output.ValueViewModel.Write.Execute(null);
			// After Write, the entered 100 is held, so a device value of 7 is ignored. Only Reset
			// releases the hold, after which the next device value shows.
			output.SetValue((byte)7);
			Assert.Equal(new[] { 100 }, written);
			Assert.Equal(100, output.Value);

			output.ValueViewModel.Reset.Execute(null);
			output.SetValue((byte)7);
			Assert.Equal(1, resets);
			Assert.Equal(7, output.Value);
		}
	}
}
