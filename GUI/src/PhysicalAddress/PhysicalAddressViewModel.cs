/*
 * Backs a text box where a three-segment dotted address is typed, turning text edits, key presses
 * and wheel turns into segment-aware updates of an AddressModel. Text edits enter through
 * OnTextChanged, which blocks nested calls and sorts each edit into a paste, a deletion or
 * irregular input, normal typing, or a full erase. Every path ends by writing Address and
 * CaretPosition, which raise change notifications. _segmentBackups keeps the segment values from
 * before the latest edit, and lastKeyPressed is recorded on key down and read later while the text
 * change is handled.
 */
using lanleLor.Base.ViewModels;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace lanleLor.GUI.Controls.PhysicalAddress {
    public class PhysicalAddressViewModel : NotifyPropertyChanged {
        /// <summary>
        /// Segment values from before the most recent edit; the text handlers join them with dots
        /// to rebuild the previous address for comparison.
        /// </summary>
        private String[] _segmentBackups;

        public String Address {
            [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
                Justification = "addressModel is set in OnChange constructor.")]
            get {
                if (addressModel == null) {
                    return null;
                }
                else {
                    return addressModel.ToString();
                }
            }
            // An unchanged value returns without notifications. Otherwise the current segment
            // values are saved as backups before the model changes, so the handlers still see the
            // prior state, and IsCorrect is announced too because validity can change with the
            // text.
            set {
                if (Address == value) {
                    return;
                }
                _segmentBackups = SegmentValues;
                if (addressModel == null) {
                    addressModel = new AddressModel(value);
                }
                else {
                    addressModel.UpdateAddress(value);
                }

                OnPropertyChanged("Address");
                OnPropertyChanged("IsCorrect");
            }
        }

        /// <summary>
        /// Gives the model's segment strings, or three "_" placeholders when there is no model,
        /// which is exactly the shape AreEmpty treats as empty.
        /// </summary>
        public String[] SegmentValues {
            [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
                Justification = "addressModel is set in OnChange constructor.")]
            get {
                if (addressModel != null) {
                    return addressModel.SegmentValues;
                }
                return new[] { "_", "_", "_" };
            }
        }

        /// <summary>
        /// Null when there is no model; GoToPreviousSegment and the Back key branch index into it
        /// without a check.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062: ValidateArgumentsOfPublicMethods",
            Justification = "addressModel is set in OnChange constructor.")]
        private List<Segment> Segments {
            get {
                if (addressModel == null) {
                    return null;
                }
                return addressModel.Segments;
            }
        }

        /// <summary>
        /// False without a model; otherwise mirrors the model's validity.
        /// </summary>
        public Boolean IsCorrect {
            get { return addressModel != null && addressModel.IsValid; }
        }

        private Int32 _caretIndex;

        /// <summary>
        /// Built from empty text, so the model exists from construction on.
        /// </summary>
        private AddressModel addressModel = new AddressModel("");

        /// <summary>
        /// The setter notifies only on a real change, which is why HandleNormalInput sets zero
        /// first to force a later notification.
        /// </summary>
        public Int32 CaretPosition {
            get {
                return _caretIndex;
            }

            set {
                if (_caretIndex == value) {
                    return;
                }
                _caretIndex = value;
                OnPropertyChanged("CaretPosition");
            }
        }

        public Int32 PositionInSegment {
            get;
            set;
        }

        /// <summary>
        /// Segment holding the caret; the arrow, page and wheel changes act on it.
        /// </summary>
        public Segment CurrentSegment {
            get {
                return SegmentContainingGivenPosition(CaretPosition, addressModel);
            }
        }

        /// <summary>
        /// With no model a fresh segment with id 0 and an empty value is returned rather than null,
        /// so callers can read Id and Value directly.
        /// </summary>
        private static Segment SegmentContainingGivenPosition(Int32 position, AddressModel data) {
            if (data == null) {
                return new Segment(0, "");
            }
            return data.SegmentContiaingPosition(position);
        }

        /// <summary>
        /// Null counts as empty, as does exactly three "_" parts; {"1", "_", "_"} or a two-part
        /// array is not empty.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
            Justification = "segments can be null and is checked before")]
        public Boolean AreEmpty(String[] segments) {
            if (segments == null) {
                return true;
            }
            if (segments.Count() == 3 && segments[0] == "_" && segments[1] == "_" && segments[2] == "_") {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The caret is already zero, so this raises no notification; the single empty backup joins
        /// to empty text for the first previous-address model.
        /// </summary>
        public PhysicalAddressViewModel() {
            CaretPosition = 0;
            _segmentBackups = new[] { "" };
        }

        /// <summary>
        /// Edits whose source is not a TextBox are ignored; otherwise the handled flag comes from
        /// the overload taking the changes and text.
        /// </summary>
        public void OnTextChanged(TextChangedEventArgs e) {
            if (!(e.Source is TextBox textBox)) {return;}
            e.Handled = OnTextChanged(e.Changes, textBox.Text);
        }

        /// <summary>
        /// Keeps CaretPosition in step with the text box caret, so CurrentSegment follows clicks
        /// and caret moves.
        /// </summary>
        public void OnSelectionChanged(RoutedEventArgs e) {
            if (e == null) {
                return;
            }
            if (e.Source is TextBox textBox) {
                CaretPosition = textBox.CaretIndex;
            }
        }

        private Boolean isTextChangeBeingHandledFlag = false;


        /// <summary>
        /// While an edit is being processed, a nested call returns true and does nothing, so
        /// writing Address from inside the handlers cannot start a second pass. The finally block
        /// clears the flag even if a handler throws, so later edits are still processed.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
            Justification = "Source is checked earlier")]
        public Boolean OnTextChanged(ICollection<TextChange> changes, String text) {
            Boolean retval = false;
            if (!isTextChangeBeingHandledFlag) {
                isTextChangeBeingHandledFlag = true;
                try {
                    retval = IsTextChangeHandled(text, changes);
                } finally {
                    isTextChangeBeingHandledFlag = false;
                }
            } else {
                retval = true;
            }
            return retval;
        }

        /// <summary>
        /// Only the first TextChange is examined. The edit is tried as a paste first when the text
        /// grew by more than one character; if not taken, a shrink or text that does not split into
        /// three parts is irregular input, other non-blank text is normal typing, and blank text is
        /// a complete erase.
        /// </summary>
        private Boolean IsTextChangeHandled(String text, ICollection<TextChange> changes) {
            String newAddress = text;

            TextChange change = changes.First();

            String[] newSegmentStrings = newAddress.DotSplit();
            // Backups change only when the split text differs from the current segments, so they
            // keep the values from before this edit.
            if (!newSegmentStrings.SequenceEqual(SegmentValues)) {
                _segmentBackups = SegmentValues;
            }
            AddressModel newAddressModel = new AddressModel(newAddress);
            AddressModel previousAddressModel = new AddressModel(String.Join(".", _segmentBackups));

            // Caret just after the inserted text: one character typed at offset 4 gives 5.
            Int32 newCaretPosition = change.Offset + change.AddedLength;

            // Pasting
            if (newAddress != null && change.AddedLength - change.RemovedLength > 1) {
                if (HandlePasting(previousAddressModel, newAddressModel, change, newAddress)) return true;
            }

            if (_segmentBackups != null && !String.IsNullOrWhiteSpace(newAddress)) {
                // Deletion OR some weird input
                if (change.RemovedLength - change.AddedLength > 0 || newSegmentStrings.Count() != 3) {
                    return HandleAnormalInput(newAddress, newCaretPosition);
                }
                // Normal writting
                return HandleNormalInput(previousAddressModel, newAddressModel, change, newCaretPosition);
            }
            // Complete erase
            Address = newAddressModel.ToString();
            CaretPosition = newCaretPosition;
            return true;
        }

        /// <summary>
        /// The pasted text is cut out of the new text with the change's offset and added length. A
        /// paste forming a valid address replaces everything with the caret at its end. Otherwise,
        /// only when the previous address was empty, a two- or three-part paste fills segments from
        /// the one under the paste offset and a one-part paste replaces that segment; anything else
        /// returns false.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
            Justification = "Change is not null: FirstIf() checks before using this method.")]
        private Boolean HandlePasting(AddressModel previousAddressModel, AddressModel newAddressModel, TextChange change, String newAddress) {
            String pastedString = newAddress.Substring(change.Offset, change.AddedLength);
            AddressModel pastedAddressModel = new AddressModel(pastedString);

            // Copy/Paste a valid address
            if (pastedAddressModel.IsValid) {
                Address = pastedString;
                CaretPosition = pastedString.Length;
                return true;
            }

            if (previousAddressModel.IsEmpty) {
                // Segment alone or segment at the start
                if (pastedAddressModel.SegmentCount > 1 && pastedAddressModel.SegmentCount <= 3) {
                    Segment modifiedSegment = SegmentContainingGivenPosition(change.Offset, previousAddressModel);
                    foreach (Segment segment in pastedAddressModel.Segments.Where(x => !String.IsNullOrWhiteSpace(x.Value) && x.Value != "_")) {
                        // Target index is the start segment's id plus the pasted part's id:
                        // starting in segment 1, pasted part 1 lands at index 2. Indexes at or
                        // past the count are appended. Skipped blank or "_" parts still shift
                        // later parts.
                        Int32 index = modifiedSegment.Id + segment.Id;
                        if (index >= previousAddressModel.SegmentCount) {
                            previousAddressModel.Add(segment.Value);
                        } else {
                            previousAddressModel[index].Value = segment.Value;
                        }
                    }
                    Address = previousAddressModel.ToString();
                    CaretPosition = previousAddressModel.Segments.Last().EndCaretPosition;
                    return true;
                }
                // Normal writting
                if (pastedAddressModel.SegmentCount == 1) {
                    Segment modifiedSegment = SegmentContainingGivenPosition(change.Offset, previousAddressModel);
                    modifiedSegment.Value = pastedAddressModel.ToString();
                    Address = previousAddressModel.ToString();
                    CaretPosition = modifiedSegment.EndCaretPosition;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The text is stored as typed; if reading Address back differs, the model reshaped it.
        /// After Delete the caret then moves one right, wrapping past the end: length 8 and caret 8
        /// give (8 + 1) % 9 = 0. After Back or any other key it stays put.
        /// </summary>
        private Boolean HandleAnormalInput(String newAddress, Int32 newCaretPosition) {
            Address = newAddress;
            // Hack for a . segment or a segment of 2 digits
            if (Address != newAddress) {
                switch (lastKeyPressed) {
                    case Key.Back:
                        break;
                    case Key.Delete:
                        newCaretPosition = (newCaretPosition + 1) % (Address.Length + 1);
                        break;
                }
            }
            CaretPosition = newCaretPosition;
            return true;
        }

        /// <summary>
        /// Finds the edited segment in the previous address, then either fills a placeholder
        /// segment or moves an overflowing typed character into the next segment.
        /// </summary>
        private Boolean HandleNormalInput(AddressModel previousAddressModel, AddressModel newAddressModel, TextChange change, Int32 newCaretPosition) {
            Segment modifiedSegment = SegmentContainingGivenPosition(change.Offset, previousAddressModel);
            
            // If the segment still held "_", underscores are stripped from that segment of the new
            // text so the typed character replaces the placeholder: "_" with "7" typed becomes
            // "7".
            if (modifiedSegment.Value.Contains('_')) {
                newAddressModel.ForceSegmentValue(modifiedSegment.Id, newAddressModel[modifiedSegment.Id].Value.Replace("_", ""));
                CaretPosition = 0; // Avoid Side effects
                Address = newAddressModel.Address;
                newCaretPosition = newAddressModel[modifiedSegment.Id].EndCaretPosition;
                // The caret goes to the segment's end but never before the end of the inserted
                // text.
                if (change.Offset + change.AddedLength > newCaretPosition) {
                    newCaretPosition = change.Offset + change.AddedLength;
                }
                CaretPosition = newCaretPosition;
                return true;
            }

            Segment newSegment = newAddressModel[modifiedSegment.Id];
            // Runs only when one typed character turned a valid segment invalid: if "12" becomes
            // "123" and fails validation, the "3" may move on.
            if (modifiedSegment.IsValid && !newSegment.IsValid && change.AddedLength == 1) {
                // Looking for free room in the next segment
                if (modifiedSegment.Id + 1 < newAddressModel.SegmentCount) {
                    // The overflowing segment's last character goes in front of the next segment's
                    // text, without underscores.
                    String shiftedSegment = newAddressModel[modifiedSegment.Id + 1].Value.Insert(0, newSegment.Value.Last().ToString());
                    shiftedSegment = shiftedSegment.Replace("_","");
                    IEnumerable<Segment> segmentsToTheRight = newAddressModel.Segments.Where(x => x.Id > modifiedSegment.Id);
                    
                    if (Segment.Validate(shiftedSegment, modifiedSegment.Id + 1, newAddressModel[modifiedSegment.Id + 1].MinimalValue, newAddressModel[modifiedSegment.Id + 1].MaximumValue)
                        && segmentsToTheRight.Any()) {
                        // The move happens only if every later segment is empty, so existing
                        // values are never pushed along; the character then leaves the current
                        // segment and the caret lands right after it in the next one.
                        if (segmentsToTheRight.All(y => y.IsEmpty)) {
                            newAddressModel.ForceSegmentValue(modifiedSegment.Id + 1, shiftedSegment);
                            String segmentValue = newSegment.Value;
                            newAddressModel.ForceSegmentValue(modifiedSegment.Id, segmentValue.Remove(segmentValue.Length - 1));
                            newCaretPosition = newAddressModel[modifiedSegment.Id + 1].StartCaretPosition + 1; // 1 + empty character (eg 192._ vs 1_.0._)  
                        }
                    }
                }
            }
            
            // Reached whether or not a character moved; writes the new text and caret.
            Address = newAddressModel.Address;
            CaretPosition = newCaretPosition;
            return true;
        }

        /// <summary>
        /// A positive delta raises the current segment, a negative one lowers it; zero leaves the
        /// event unhandled.
        /// </summary>
        public void OnMouseWheel(MouseWheelEventArgs e) {
            Int32 delta = e.Delta;
            if (delta > 0) {
                IncrementValue();
            } else if (delta < 0) {
                DecrementValue();
            } else {
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// With a selection the key is left to the text box, which acts on the selection itself.
        /// </summary>
        public void OnPreviewKeyDown(KeyEventArgs e) {
            if (e.Source is TextBox textBox && textBox.SelectionLength > 0) {
                e.Handled = false;
            } else {
                e.Handled = OnPreviewKeyDown(e.Key);
            }
        }

        /// <summary>
        /// Set on key down, read by HandleAnormalInput while the following text change is handled.
        /// </summary>
        private Key lastKeyPressed;

        /// <summary>
        /// True means the key is consumed and must not reach the text box.
        /// </summary>
        public Boolean OnPreviewKeyDown(Key key) {
            lastKeyPressed = key;
            switch (key) {
                // Separators jump to the next segment only when there are three segment values;
                // otherwise they reach the text box as ordinary characters.
                case Key.Space:
                case Key.Decimal:
                case Key.Oem1:
                case Key.OemComma:
                case Key.OemPeriod:
                    if (SegmentValues.Count() == 3) {
                        GoToNextSegment();
                        return true;
                    }
                    break;

                case Key.Up:
                    IncrementValue();
                    return true;
                case Key.Down:
                    DecrementValue();
                    return true;

                case Key.PageUp:
                    MaximumValue();
                    return true;
                case Key.PageDown:
                    MinimumValue();
                    return true;

                case Key.Delete:
                    // With the caret before '.' or '_' or at the end, Delete jumps forward instead
                    // of deleting. It falls through to normal deletion only when the address is
                    // neither valid nor empty and some segment is also neither.
                    if ((CaretPosition < Address.Length && (Address[CaretPosition] == '.' || Address[CaretPosition] == '_')) || CaretPosition == Address.Length) {
                        if (!addressModel.IsValidOrEmpty) {
                            if (!addressModel.Segments.All(x => x.IsValidOrEmpty)) {
                                break;
                            }
                        }
                        GoToNextSegment();
                        return true;
                    }
                    break;

                case Key.Back:
                    // Backspace mirrors Delete, checking the character before the caret or caret
                    // zero, and jumps back only when there is more than one segment.
                    if ((CaretPosition > 0 && (Address[CaretPosition - 1] == '.' || Address[CaretPosition - 1] == '_')) || CaretPosition == 0) {
                        if (!addressModel.IsValidOrEmpty) {
                            if (!addressModel.Segments.All(x => x.IsValidOrEmpty)) {
                                break;
                            }
                        }
                        if (Segments.Count > 1) {
                            GoToPreviousSegment();
                            return true;
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// The Conditional attribute drops calls to this method from builds without the DEBUG
        /// symbol.
        /// </summary>
        [Conditional("DEBUG")]
        private static void ThrowArgumentException() {
            throw new ArgumentException();
        }

        /// <summary>
        /// From the last segment the caret wraps to zero; otherwise it goes to the next segment's
        /// start.
        /// </summary>
        private void GoToNextSegment() {
            if (CurrentSegment.NextSegment == null) {
                CaretPosition = 0;
            } else {
                CaretPosition = CurrentSegment.NextSegment.StartCaretPosition;
            }
        }

        /// <summary>
        /// From the first segment the caret wraps to the last segment's end; otherwise to the
        /// previous segment's end.
        /// </summary>
        private void GoToPreviousSegment() {
            if (CurrentSegment.PreviousSegment == null) {
                CaretPosition = Segments.Last().EndCaretPosition;
            } else {
                CaretPosition = CurrentSegment.PreviousSegment.EndCaretPosition;
            }
        }

        /// <summary>
        /// Sets the model directly, bypassing the Address setter and its backups, so Address is
        /// announced here. The caret goes just after the last changed character: "10.20.30" to
        /// "10.21.30" differs last at index 4, giving caret 5. No difference keeps the old caret;
        /// an index beyond the segment values throws.
        /// </summary>
        private void ForceSegmentValue(Int32 segment, String value) {
            if (segment < SegmentValues.Count()) {
                Int32 oldPosition = CaretPosition;
                String oldAddress = Address;
                addressModel.ForceSegmentValue(segment, value);
                String newAddress = Address;
                OnPropertyChanged("Address");
                Int32 positionOfChange = oldAddress.FindLastDifferenceWith(newAddress);
                if (positionOfChange >= 0) {
                    CaretPosition = positionOfChange + 1;
                } else {
                    CaretPosition = oldPosition;
                }
                OnPropertyChanged("IsCorrect");
            } else {
                throw new Exception("Changing inexistant segment");
            }
        }

        /// <summary>
        /// Puts the current segment's maximum; the next three methods do the same with minimum,
        /// incremented and decremented values.
        /// </summary>
        private void MaximumValue() {
            Segment s = CurrentSegment;
            ForceSegmentValue(s.Id, s.MaximumValue.ToString());
        }

        private void MinimumValue() {
            Segment s = CurrentSegment;
            ForceSegmentValue(s.Id, s.MinimalValue.ToString());
        }

        private void IncrementValue() {
            Segment s = CurrentSegment;
            ForceSegmentValue(s.Id, s.IncrementedValue.ToString());
        }

        private void DecrementValue() {
            Segment s = CurrentSegment;
            ForceSegmentValue(s.Id, s.DecrementedValue.ToString());
        }
    }

    public static class StringExtensionMethods {

        /// <summary>
        /// Null input gives 0; otherwise the first mismatch index, the shorter length when one is a
        /// prefix ("ab" vs "abc" gives 2), or -1 when equal.
        /// </summary>
        public static Int32 FindFirstDifferenceWith(this String s1, String s2) {
            if (s1 == null || s2 == null) {
                return 0;
            }
            for (Int32 i = 0; i < Math.Min(s1.Length, s2.Length); ++i) {
                if (s1[i] != s2[i]) {
                    return i;
                }
            }
            if (s1.Length != s2.Length) {
                return Math.Min(s1.Length, s2.Length);
            }
            return -1;
        }

        /// <summary>
        /// Compares from the ends and returns the new string's index of the rightmost mismatch. A
        /// null old string gives the new length; a null new string gives -1. When one is a suffix
        /// of the other, the first difference is used: "5" vs "15" gives 0.
        /// </summary>
        public static Int32 FindLastDifferenceWith(this String oldString, String newString) {
            if (oldString != null && newString != null) {
                for (Int32 i = 0; i < Math.Min(oldString.Length, newString.Length); ++i) {
                    if (oldString[oldString.Length - i - 1] != newString[newString.Length - i - 1]) {
                        return newString.Length - i - 1;
                    }
                }
            } else {
                if (newString == null) {
                    return -1;
                }
                return newString.Length;
            }
            if (oldString.Length != newString.Length) {
                return FindFirstDifferenceWith(oldString, newString);
            }
            return -1;
        }

        /// <summary>
        /// Splits on five separator characters; adjacent separators leave empty parts, so "1..2"
        /// gives "1", "", "2".
        /// </summary>
        public static String[] DotSplit(this String s) {
            return s.Split(new Char[] { '.', ',', ';', ' ', ':'});
        }
    }
}
