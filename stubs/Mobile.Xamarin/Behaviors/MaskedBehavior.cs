// Stand-in for the UI library's MaskedBehavior: formats what is typed into an Entry to a mask, where
// 'X' stands for a typed character and every other mask character is inserted as it is
// (mask "XX.XX.XXXX": typing 12 then 0 gives "12.0").
using System.Collections.Generic;
using Xamarin.Forms;

namespace Mobile.Xamarin.Behaviors
{
    public class MaskedBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty MaskProperty =
            BindableProperty.Create(nameof(Mask), typeof(string), typeof(MaskedBehavior));

        public string Mask { get => (string)GetValue(MaskProperty); set => SetValue(MaskProperty, value); }

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            entry.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            var text = entry.Text;
            var mask = Mask;
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(mask))
                return;

            // Deleting keeps the text as it is, so a literal can be removed together with a character.
            if ((e.OldTextValue?.Length ?? 0) > text.Length)
                return;

            var typed = new List<char>();
            for (var i = 0; i < text.Length; i++)
                if (i >= mask.Length || mask[i] == 'X' || text[i] != mask[i])
                    typed.Add(text[i]);

            var formatted = new System.Text.StringBuilder();
            var next = 0;
            for (var i = 0; i < mask.Length && next < typed.Count; i++)
                formatted.Append(mask[i] == 'X' ? typed[next++] : mask[i]);

            if (formatted.ToString() != text)
                entry.Text = formatted.ToString();
        }
    }
}
