/*
 * Formats an Entry's text against Mask as the user types: each 'X' in Mask is a free slot, and
 * every other character is a literal kept in _positions by its index. On each text change the
 * literals are stripped, disallowed characters are optionally removed, the literals are reinserted
 * at their indices and the text is trimmed to the mask length. Writing the result back raises
 * TextChanged again, so _changeToSkipCount marks that change to be skipped, apart from restoring
 * the cursor to _nextSelection.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Bill.Behaviors
{
    public class MaskedBehavior : Behavior<Entry>
    {
        private string _previousText = string.Empty;

        public static readonly BindableProperty MaskProperty =
            BindableProperty.Create("Mask", typeof(string), typeof(MaskedBehavior), default(string), BindingMode.OneWay,
            propertyChanged: MaskChanged);
        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        public bool OnlyDigits { get; set; }
        public bool OnlyDigitsOrPlusAtFirst { get; set; }

        private volatile int _changeToSkipCount;
        private int _nextSelection;
        private IDictionary<int, char> _positions;

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += OnEntryTextChanged;

            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnEntryTextChanged;

            base.OnDetachingFrom(bindable);
        }

        static void MaskChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((MaskedBehavior)bindable).SetPositions();
        }

        private void SetPositions()
        {
            if (string.IsNullOrEmpty(Mask))
            {
                _positions = null;
                return;
            }

            var newPositions = new Dictionary<int, char>();
            for (var i = 0; i < Mask.Length; i++)
            {
                // With Mask "XX/XX" this yields the single entry {2: '/'}.
                if (Mask[i] != 'X')
                    newPositions.Add(i, Mask[i]);
            }
            _positions = newPositions;
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            var entry = (Entry)sender;
            UpdateText(entry);
        }

        private void UpdateText(Entry entry)
        {
            if (_changeToSkipCount > 0)
            {
                entry.CursorPosition = _nextSelection;
                _changeToSkipCount--;

                return;
            }

            _nextSelection = entry.CursorPosition;

            var text = entry.Text;
            if (string.IsNullOrWhiteSpace(text) || _positions == null) { return; }

            // A text shorter than last time counts as a deletion, which stops the cursor from
            // jumping forward over literals below.
            var backSpace = _previousText.Length > entry.Text.Length;
            foreach (var position in _positions.Values)
            {
                // Removes every occurrence of each literal, including ones the user typed, before
                // they are reinserted at their fixed places.
                text = text.Replace(position.ToString(), string.Empty);
            }

            if (OnlyDigits || OnlyDigitsOrPlusAtFirst)
            {
                List<char> toReplace = new List<char>();
                var textCharacters = text.ToCharArray();

                if (OnlyDigitsOrPlusAtFirst)
                {
                    // Only the first character may be '+'; any other non-digit there is dropped,
                    // and the remaining characters must be digits, so "+1a2" becomes "+12".
                    toReplace.AddRange(textCharacters
                        .Take(1)
                        .Where(textCharacter => !char.IsDigit(textCharacter) && textCharacter != '+')
                        .ToList());

                    textCharacters = textCharacters.Skip(1).ToArray();
                }

                toReplace.AddRange(textCharacters
                    .Where(textCharacter => !char.IsDigit(textCharacter))
                    .ToList());

                // Each collected character removes its last remaining occurrence, once per
                // occurrence collected, so all offending characters are removed.
                toReplace.ForEach(otherCharacter => text = ReplaceLastOccurrence(text, otherCharacter.ToString(), string.Empty));
            }

            foreach (var positionEntry in _positions)
            {
                // A literal is placed only once the text reaches its index, so with Mask "XX/XX"
                // typing "123" gives "12/3", while "12" stays as is.
                if (text.Length >= positionEntry.Key + 1)
                {
                    var character = positionEntry.Value.ToString();

                    if (text.Substring(positionEntry.Key, 1) != character)
                    {
                        text = text.Insert(positionEntry.Key, character);
                    }

                    // If the cursor was just past the literal, at 3 in that example, it moves to 4
                    // so typing continues after the '/'.
                    if (positionEntry.Key == _nextSelection - 1 && !backSpace)
                    {
                        _nextSelection++;
                    }
                }
            }

            // Removes one trailing character when the result outgrows the mask, as when a key is
            // pressed in a full field.
            if (text.Length > Mask.Length)
            {
                text = text.Remove(text.Length - 1);
            }

            if (entry.Text != text)
            {
                _changeToSkipCount++;
                entry.Text = text;
            }

            _previousText = entry.Text;
        }

        public static string ReplaceLastOccurrence(string Source, string Find, string Replace)
        {
            // For example, removing "a" from "1a2a" gives "1a2".
            int place = Source.LastIndexOf(Find);

            if (place == -1)
               return Source;

            string result = Source.Remove(place, Find.Length).Insert(place, Replace);
            return result;
        }
    }
}
