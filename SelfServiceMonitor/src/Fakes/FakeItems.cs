/*
 * Generates random fake articles and items for a point-of-sale UI and caches articles by EAN, so
 * repeated lookups return the same object. GetArticle is the cache entry point used by SearchItem
 * and GetModelItemsByEan, which turn cached articles into Item records through ArticleToItem.
 * GenerateArticle and GenerateCartItem build values directly, without the cache, and every random
 * choice comes from the one shared Random.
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
    public static class FakeItems
    {
        private static Random _rng = new Random();
        private static Dictionary<string, Article> _articles = new Dictionary<string, Article>();

        /// <summary>
        /// The null and "-" entries let generated colors and sizes also come out missing or as a
        /// placeholder.
        /// </summary>
        private static readonly string[] _colors = new string[]
        {
            null,
            "-",
            "Red",
            "Green",
            "Blue",
        };


        private static readonly string[] _sizes = new string[]
        {
            null,
            "-",
            "Small",
            "Medium",
            "Large",
        };

        /// <summary>
        /// On a miss the article is generated with default text and stored, so later calls with the
        /// same EAN return the same instance.
        /// </summary>
        public static Article GetArticle(string ean)
        {
            if (!_articles.ContainsKey(ean))
            {
                var article = GenerateArticle(ean);
                _articles.Add(ean, article);
            }

            return _articles[ean];
        }

        /// <summary>
        /// Matches on exact Text. On a miss it creates an article with that text and a random
        /// 10-digit EAN, and caches it under that EAN.
        /// </summary>
        private static Article GetArticleByText(string text)
        {
            var article = _articles.Values.FirstOrDefault(x => x.Text == text);
            if (article == null)
            {
                article = GenerateArticle(RandomEAN(10), text);
                _articles.Add(article.EAN, article);
            }

            return article;
        }

        public static IEnumerable<Item> SearchItem(string terms, int limit = 100, int store = 1)
        {
            var searchResultItems = new List<Item>();
            for (var i = 0; i < limit; i++)
            {
                // Each result gets a fresh random 10-digit EAN, and if it collides with a cached
                // EAN that cached article is reused.
                var article = GetArticle(RandomEAN(10));
                // This overwrites Text on the cached article itself, so later GetArticle calls for
                // the same EAN see the search text.
                article.Text = "Test " + terms + ", " + article.EAN;
                var item = ArticleToItem(article);
                searchResultItems.Add(item);
            }

            return searchResultItems;
        }

        public static IEnumerable<Item> GetModelItemsByEan(string ean)
        {
            var article = GetArticle(ean);
            var originalItem = ArticleToItem(article);

            var items = new List<Item> { originalItem };

            // One time in three no variants are added; otherwise the count is 0 to 4. For example,
            // a count of 3 yields variants colored null, "-" and "Red", because colors are taken
            // in list order while sizes are random.
            var maxColors = _rng.Next(0, 3) == 0 ? 0 : _rng.Next(_colors.Length);

            for (var i = 0; i < maxColors; i++)
            {
                var item = ArticleToItem(article);
                item.Color = _colors[i];
                item.Size = _sizes[_rng.Next(_sizes.Length)];
                // Variants carry the requested EAN as Model, while the first item keeps Model
                // null.
                item.Model = ean;

                items.Add(item);
            }

            return items;
        }

        private static Item ArticleToItem(Article article)
        {
            // ShortText is the first 10 characters of Text, or all of it when Text is shorter.
            // Substring needs Text to be non-null.
            var item = new Item
            {
                Color = article.ColorText,
                Description = article.Text,
                EAN = article.EAN,
                FullText = article.Text,
                Images = null,
                MainEAN = article.EAN,
                MainImage = null,
                Model = null,
                Price = article.NormalPrice,
                ProductInformation = new string[] { article.ProductInformation },
                ShortText = article.Text.Substring(0, Math.Min(article.Text.Length, 10)),
                Size = article.SizeText,
                Videos = null,
            };

            return item;
        }

        public static Article GenerateArticle(string ean, string text = null)
        {
            // NormalPrice is a value in [0, 10) scaled by a power of ten from 10^1 to 10^5. For
            // example, 3 plus 0.5, times 10^2, gives 350. IsGift is true about 1% of the time and
            // IsSecurityTagged about 10%.
            return new Article
            {
                EAN = ean,
                ColorText = GetRandomValueFromList(_colors),
                IsGift = _rng.NextDouble() > 0.99,
                IsSecurityTagged = _rng.NextDouble() > 0.90,
                NormalPrice = (decimal)((_rng.Next(10) + _rng.NextDouble()) * Math.Pow(10, _rng.Next(1, 6))),
                SizeText = GetRandomValueFromList(_sizes),
                Text = text ?? ("Test item, " + ean),
                ProductInformation = "Lorem ipsum dolor sit amet, consectetur adipiscing elit. Nam eget turpis augue. Suspendisse ultrices feugiat metus. Nunc quis lobortis augue. Vestibulum pretium hendrerit elementum. Suspendisse potenti. Cras sagittis convallis gravida. Quisque eu urna vel sapien luctus accumsan pellentesque nec purus.",
                RiskText = null
            };
        }

        /// <summary>
        /// The article gets a random EAN and is not added to the cache. Quantity is 0 to 4 pieces
        /// and Total lies in [0, 1).
        /// </summary>
        public static CartItem GenerateCartItem(string text = null)
        {
            return new CartItem
            {
                Article = GenerateArticle(RandomEAN(10), text),
                CartItemIdentificator = _rng.Next(),
                Quantity = new CartItemQuantity
                {
                    Quantity = _rng.Next(5),
                    UnitOfMeasure = UnitOfMeasure.Piece,
                },
                Total = (decimal)_rng.NextDouble(),
                Note = "",
                IsReturn = false,
            };
        }


        private static T GetRandomValueFromList<T>(IReadOnlyList<T> list)
        {
            return list[_rng.Next(list.Count)];
        }

        private static string RandomString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            return new string(Enumerable.Repeat(chars, length)
              .Select(s => s[_rng.Next(s.Length)]).ToArray());
        }

        /// <summary>
        /// Returns length random decimal digits, e.g. length 10 gives something like "4820193756".
        /// </summary>
        private static string RandomEAN(int length)
        {
            const string chars = "0123456789";
            return new string(Enumerable.Repeat(chars, length)
              .Select(s => s[_rng.Next(s.Length)]).ToArray());
        }
    }
}
