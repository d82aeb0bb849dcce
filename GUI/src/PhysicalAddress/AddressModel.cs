/*
 * Holds a dotted three-part address as a list of linked Segment objects and answers questions
 * about its validity, emptiness and caret positions. Every structural change goes through
 * UpdateAddress, which reparses the whole string and rebuilds all segments, so Segment references
 * taken earlier no longer belong to the model. Reading Address while no segments exist first
 * resets the model to the placeholder "_._._".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace lanleLor.GUI.Controls.PhysicalAddress
{
  public class AddressModel
  {
    public List<Segment> Segments { get; private set; }

    public string[] SegmentValues
    {
      get
      {
        if (!Segments.Any())
        {
          return Address.DotSplit();
        }
        return Segments.Select(segment => segment.Value).ToArray();
      }
    }

    public int SegmentCount
    {
      get { return Segments.Count(); }
    }

    public string Address
    {
      get
      {
        if (!Segments.Any())
        {
          UpdateAddress("_._._");
        }
        return string.Join("." , Segments.Select(segment => segment.Value));
      }
    }

    public bool IsValid
    {
      get
      {
        // Exactly three segments are required, and each then checks its own digits and range:
        // 10.5.200 passes, while 16.5.200 fails because the first two segments allow at most 15.
        if (Segments.Count() != 3)
        {
          return false;
        }
        return Segments.All(segment => segment.IsValid);
      }
    }

    public bool IsValidOrEmpty
    {
      get
      {
        // Empty means every segment is "_". A partly filled address such as 10._.200 still passes
        // when it has three segments and each one is either valid or blank.
        if (!IsEmpty && !IsValid)
        {
          // validate the correct pattern

          if (SegmentCount == 3)
          {
            return Segments.All(x => x.IsValidOrEmpty);
          }
          return false;
        }
        return true;
      }
    }

    public bool IsEmpty
    {
      get
      {
        // On a model with no segments All returns true, so that case also counts as empty.
        return Segments.All(x => x.Value == "_");
      }
    }

    private List<Segment> ParseAddress(string address)
    {
      if (string.IsNullOrEmpty(address))
      {
        return new List<Segment>();
      }

      // The index becomes the segment Id, which the neighbour linking and Segment.MaximumValue
      // depend on; empty parts are stored as "_".
      return address.DotSplit().Select((part , i) => new Segment(i , part == "" ? "_" : part)).ToList();
    }

    public AddressModel(string address)
    {
      UpdateAddress(address);
    }

    public void UpdateAddress(string address)
    {
      Segments = ParseAddress(address);

      foreach (var segment in Segments)
      {
        // Because Id equals the list position, neighbours are found by index, and the chain lets
        // each segment compute its caret positions from the one before it.
        segment.PreviousSegment = segment.Id > 0 ? Segments[segment.Id - 1] : null;
        segment.NextSegment = segment.Id < Segments.Count() - 1 ? Segments[segment.Id + 1] : null;
      }
    }

    public void Add(string newSegmentValue)
    {
      // Rebuilds the model from the joined text, so the new value becomes the last segment and
      // every Segment object is recreated.
      UpdateAddress(Address + "." + newSegmentValue);
    }

    public void ForceSegmentValue(int id , string value)
    {
      if (id < 0 || id >= SegmentCount)
      {
        return;
      }

      // Only the text changes and the links stay in place; caret positions of later segments shift
      // by themselves because they are computed from lengths.
      Segments[id].Value = value;
    }

    public Segment this[int index]
    {
      get
      {
        if (index < 0 || index >= SegmentCount)
        {
          // An out-of-range index gets a detached segment with Id 0 and an empty value, so changes
          // made to it never reach the model.
          return new Segment(0 , "");
        }

        return this.Segments[index];
      }
    }

    [Conditional("DEBUG")]
    private void ThrowArgumentException()
    {
      throw new ArgumentException();
    }

    public Segment SegmentContiaingPosition(int position)
    {
      // Both ends are inclusive, so the position just before a dot matches the left segment: for
      // 10.5.200, position 2 gives segment 0 and position 3 gives segment 1.
      var result = Segments.FirstOrDefault(segment => position >= segment.StartCaretPosition && position <= segment.EndCaretPosition);
      if (result == null)
      {
        result = new Segment(0 , "");
      }
      return result;
    }

    public override string ToString()
    {
      return Address;
    }
  }
}
