/*
 * Carries one article line of a POS receipt: identity texts, quantity with its unit, prices,
 * discount, note and return and gift flags. PosReceipt holds a list of these as Items.
 */
using SurveillanceService.Contract.Common;
using System.ComponentModel.DataAnnotations;

namespace SurveillanceService.Contract.POS;
public class ArticleInfo
{
    public string? Ean { get; set; }
    public string? Text { get; set; }
    public string? ModelId { get; set; }
    public string? Color { get; set; }
    public string? Size { get; set; }
    /// <summary>
    /// Quantity is decimal and comes with a UnitOfMeasure, so it can hold amounts that aren't
    /// whole. No code here derives Total from UnitPrice and Quantity.
    /// </summary>
    public decimal Quantity { get; set; }
    public UnitOfMeasure UnitOfMeasure { get; set; }
    public decimal UnitPrice { get; set; }
    public decimal Total { get; set; }
    public string? SerialNumber { get; set; }
    public decimal TotalDiscountAmount { get; set; }
    public string? Note { get; set; }
    public bool IsReturn { get; set; }
    public bool IsGift { get; set; }
}
