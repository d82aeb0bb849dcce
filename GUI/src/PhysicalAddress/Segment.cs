/*
 * Represents one part of the dotted address: its text, its allowed range, its place in a chain of
 * neighbouring segments, and wrap-around stepping of its value. Caret positions are computed on
 * every read by walking PreviousSegment links back to the first segment, so they stay correct when
 * any earlier value changes. The segment with Id 2 allows 0 to 255 in up to three digits, and
 * every other Id allows 0 to 15 in up to two.
 */
using System;
using System.Text.RegularExpressions;

namespace lanleLor.GUI.Controls.PhysicalAddress
{
  public class Segment
  {
    private const int MaximumInThirdSegment = 255;
    private const int MaximumInFirstAndSecondSegment = 15;
    private const int MinimumInSegment = 0;

    private string _value;
    private int _maximumValue;
    private int _id;
    public string Value
    {
      get { return _value; }
      set { _value = value; }
    }

    public int Length
    {
      get { return Value.Length; }
    }

    public int StartCaretPosition
    {
      get
      {
        if (PreviousSegment == null)
        {
          return 0;
        }
        return PreviousSegment.EndCaretPosition + 1; // Plus the point
      }
    }

    public int EndCaretPosition
    {
      get
      {
        // The end is the caret index just after the last character; for 10.5.200 the segments span
        // 0-2, 3-4 and 5-8.
        return StartCaretPosition + Length;
      }
    }

    public int MinimalValue
    {
      get { return MinimumInSegment; }
    }

    public int MaximumValue
    {
      get { return _maximumValue; }
    }

    public int Id
    {
      get { return _id; }
    }

    public Segment NextSegment { get; set; }
    public Segment PreviousSegment { get; set; }

    public bool IsValid
    {
      get
      {
        return Validate(Value , Id , MinimalValue , MaximumValue);
      }
    }

    public bool IsValidOrEmpty
    {
      get { return IsValid || IsEmpty; }
    }

    public bool IsEmpty
    {
      // Both the "_" placeholder stored by parsing and "" count as blank.
      get { return Value == "_" || Value == ""; }
    }

    public int? ParsedValue
    {
      get
      {
        int intParsed;
        // Placeholders read as zeros, so "1_" parses as 10 and "_" as 0; any other non-numeric
        // text gives null.
        if (!Int32.TryParse(Value.Replace('_' , '0') , out intParsed))
        {
          return null;
        }

        return intParsed;
      }
    }

    public Segment(int id , string segmentValue)
    {
      Value = segmentValue;

      this._id = id;
      this._maximumValue = id == 2 ? MaximumInThirdSegment : MaximumInFirstAndSecondSegment;
    }

    public static bool Validate(string content , int id , int minValue , int maxValue)
    {
      var pattern = id == 2 ? "^\\d{1,3}$" : "^\\d{1,2}$";

      // The pattern fixes the digit count and allows no sign or spaces, so "007" still passes for
      // Id 2 and is read as 7.
      if (!Regex.IsMatch(content , pattern))
      {
        return false;
      }

      int value;
      // The regex \d also matches non-ASCII digits, which int.TryParse rejects, so such text fails
      // here.
      if (!int.TryParse(content , out value))
      {
        return false;
      }

      return value >= minValue && value <= maxValue;
    }

    public int IncrementedValue
    {
      get
      {
        var parsedValue = ParsedValue;
        if (parsedValue != null)
        {
          parsedValue++;
          // Wraps around: 15 steps to 0 in the first two segments, and 255 steps to 0 in the
          // third.
          if (parsedValue > MaximumValue)
          {
            parsedValue = MinimalValue;
          }
          return parsedValue.Value;
        }

        // Unparseable text starts over at the minimum, 0.
        return MinimalValue;
      }
    }

    public int DecrementedValue
    {
      get
      {
        var parsedValue = ParsedValue;
        if (parsedValue != null)
        {
          parsedValue--;
          // Wraps the other way: 0 steps to 15, or to 255 in the third segment.
          if (parsedValue < MinimalValue)
          {
            parsedValue = MaximumValue;
          }
          return parsedValue.Value;
        }

        // As with incrementing, unparseable text yields 0.
        return MinimalValue;
      }
    }
  }
}
