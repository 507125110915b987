/*
 * Groups items of one model and shows the first item's fields. An empty list gives nulls, and a
 * missing first image gives "placeholder.png". The ?. guards also let Items be set to null.
 */
using System.Collections.Generic;
using System.Linq;

namespace SelfServiceMonitor.Models.PosApi
{
    public class Variant
    {
        public List<Item> Items { get; set; } = new List<Item>();
        public string ModelId => Items?.FirstOrDefault()?.ModelId;
        public string Text => Items?.FirstOrDefault()?.Text;
        public string Color => Items?.FirstOrDefault()?.Color;
        public string Ean => Items?.FirstOrDefault()?.Ean;
        public decimal? Total => Items?.FirstOrDefault()?.Total;
        public decimal? UnitPrice => Items?.FirstOrDefault()?.UnitPrice;

        public string MainImage => string.IsNullOrEmpty(Items?.FirstOrDefault()?.MainImage) ? "placeholder.png" : Items?.FirstOrDefault()?.MainImage;
    }
}
