/*
 * Keeps an in-memory set of fake point-of-sale carts keyed by cart ID, plus summaries of suspended
 * carts keyed by the same ID. NewCart creates and registers a cart. GetCart(id), CancelCart,
 * SuspendCart and ResumeCart expect that ID to be registered already, and SearchSuspendedCarts
 * filters the summaries by tag text. IDs take the form store-random-sequence, and the sequence
 * comes from a counter incremented under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.PosApi;
using SurveillanceService.Contracts.Common;
using SurveillanceService.Contracts.PosApi;

namespace SelfServiceMonitor.Fakes
{
    public static class FakeCarts
    {
        private static readonly object _lock = new object();
        private static readonly Random _rng = new Random();
        /// <summary>
        /// Last sequence number handed out; only GetNextNumber changes it, under _lock.
        /// </summary>
        private static int accumulator;
        private static Dictionary<string, Cart> _carts = new Dictionary<string, Cart>();
        private static Dictionary<string, SuspendedCartSummary> _suspendedCarts = new Dictionary<string, SuspendedCartSummary>();

        public static Cart NewCart(int storeNumber)
        {
            // Example: store 42 with a random 2 and sequence 7 gives the ID "42-2-7". The middle
            // part is 1 to 3 because the upper bound of Next is exclusive.
            var cart = new Cart
            {
                CartId = new CartIdentificator { ID = $"{storeNumber}-{_rng.Next(1, 4)}-{GetNextNumber()}", Revision = 0 },
                Items = new CartItem[] { },
                Payments = new CartPayment[] { },
                Coupons = new CouponDto[] { },
                Currency = CurrencyCode.SEK,
                Totals = new CartTotals { SaletotalAmount = 0, CartDiscountTotals = new CartDiscountTotal[] { } },
                Loyalty = null,
                Note = null,
            };

            // Add throws on a duplicate key, which the increasing sequence number keeps from
            // happening within one run.
            _carts.Add(cart.CartId.ID, cart);
            return cart;
        }

        public static Cart GetCart(string id)
        {
            return _carts.GetValueOrDefault(id);
        }

        /// <summary>
        /// Builds a two-item cart for store 222 without registering it, so GetCart(id) and the
        /// other ID-based methods will not find it.
        /// </summary>
        public static Cart GetCart()
        {
            var cartItem1 = FakeItems.GenerateCartItem("Zoom Pegasus Turbo 2");
            var cartItem2 = FakeItems.GenerateCartItem("Cool red sweater");

            var cart = new Cart
            {
                CartId = new CartIdentificator { ID = $"222-{_rng.Next(1, 4)}-{GetNextNumber()}", Revision = 0 },
                Items = new CartItem[] { cartItem1, cartItem2 },
                Payments = new CartPayment[] { },
                Coupons = new CouponDto[] { },
                Currency = CurrencyCode.SEK,
                Totals = new CartTotals { SaletotalAmount = 0, CartDiscountTotals = new CartDiscountTotal[] { } },
                Loyalty = null,
                Note = null,
            };

            return cart;
        }

        public static Cart CancelCart(string id)
        {
            // An unregistered id yields null here, and the next line then throws
            // NullReferenceException.
            var cart = _carts.GetValueOrDefault(id);
            _carts.Remove(cart.CartId.ID);

            return cart;
        }

        public static Cart SuspendCart(string id, string tags)
        {
            var cart = _carts.GetValueOrDefault(id);

            var summary = new SuspendedCartSummary
            {
                CartId = cart.CartId,
                Created = DateTime.Now,
                OperatorId = $"Operator {RandomString(3)}",
                ReferenceCode = RandomString(6),
                Subtotal = cart.Totals.SaletotalAmount,
                Tags = tags,
            };

            // Assigning through the indexer replaces any earlier summary for the same cart instead
            // of throwing, and the cart itself stays in _carts.
            _suspendedCarts[cart.CartId.ID] = summary;

            return cart;
        }

        public static Cart ResumeCart(string cartId)
        {
            var cart = _carts.GetValueOrDefault(cartId);
            // Only the summary is dropped; the cart stays registered and can be suspended again.
            _suspendedCarts.Remove(cart.CartId.ID);

            return cart;
        }

        public static IEnumerable<SuspendedCartSummary> SearchSuspendedCarts(string term)
        {
            if (string.IsNullOrEmpty(term))
            {
                return _suspendedCarts.Values;
            }
            else
            {
                // Contains is an ordinal, case-sensitive substring match, and the query runs
                // lazily against the live dictionary.
                return _suspendedCarts.Values.Where(s => s.Tags.Contains(term));
            }
        }

        private static int GetNextNumber()
        {
            lock (_lock)
            {
                return ++accumulator;
            }
        }

        private static string RandomString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            // Picks each character independently from the 26 upper-case letters and 10 digits. For
            // example, length 3 gives something like "Q7Z".
            return new string(Enumerable.Repeat(chars, length)
              .Select(s => s[_rng.Next(s.Length)]).ToArray());
        }
    }
}
