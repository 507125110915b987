/*
 * Obsolete item description: EAN codes, model, texts, product information, image and video lists,
 * color, size and price.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SurveillanceService.Contract.PosApi
{
    [Obsolete("No longer in use, will be removed in future ")]
    public class Item
    {
        /// <summary>
        /// Only EAN is marked Required. None of the arrays is initialized, so each stays null until
        /// it is set.
        /// </summary>
        [Required]
        public string EAN { get; set; }
        public string MainEAN { get; set; }

        public string Model { get; set; }
        public string ShortText { get; set; }
        public string FullText { get; set; }
        public string Description { get; set; }

        public string[] ProductInformation { get; set; }

        public string MainImage { get; set; }
        public string[] Images { get; set; }
        public string[] Videos { get; set; }
        public string Color { get; set; }
        public string Size { get; set; }

        public decimal Price { get; set; }
    }
}
