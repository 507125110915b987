/*
 * Obsolete description of an article at the POS, with texts, image, price and gift, security-tag
 * and risk details.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using SurveillanceService.Contract.Common;

namespace SurveillanceService.Contract.PosApi
{
    [Obsolete("No longer in use, will be removed in future ")]
    public class Article
    {
        /// <summary>
        /// These are public fields, not properties; System.Text.Json skips fields by default unless
        /// IncludeFields is on, while RiskText is a property.
        /// </summary>
        public string EAN;
        public string Text;
        public string MainImage;
        public string ColorText;
        public string SizeText;
        public string ProductInformation;
        public decimal NormalPrice;
        public bool IsGift;
        public bool IsSecurityTagged;
        public string RiskText { get; set; }
    }
}
