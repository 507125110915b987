/*
 * Checks pieces of the shared app that need no phone or backend: values read from the embedded
 * settings, the display texts given to surveillance types, and how the warnings converter counts
 * requests. Each test builds its objects directly and compares their outputs with fixed strings.
 */
using System.Collections.Generic;
using System.Globalization;
using SelfServiceMonitor.Converters;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Infrastructure.ConfigurationService;
using SurveillanceService.Contract.Surveillance;
using Xunit;

namespace SelfServiceMonitor.Tests.SharedApp
{
    public class SharedAppTests
    {
        [Fact]
        public void Configuration_is_read_from_the_embedded_settings_and_a_missing_key_gives_empty()
        {
            var configuration = new AppConfiguration();

            Assert.Equal("http://127.0.0.1:5180/", configuration["Test:BackendUrl"]);
            // Both an empty setting and an absent key give an empty string rather than null or an
            // exception.
            Assert.Equal(string.Empty, configuration["Prod:AppInsightsConnectionString"]);
            Assert.Equal(string.Empty, configuration["Staging:BackendUrl"]);
        }

        [Fact]
        public void Surveillance_types_of_the_contract_get_their_texts()
        {
            Assert.Equal("Age control", SurveillanceTypeMapper.ConvertTypeName(SurveillanceType.AgeVerification));
            Assert.Equal("Invalid flight", SurveillanceTypeMapper.ConvertTypeName(SurveillanceType.InvalidFlight));
            Assert.Equal("Visual control", RequestStatusConverter.Convert(SurveillanceType.VisualControl));
            // A type with no text of its own, and a value that is not a type.
            Assert.Equal("Unknown", SurveillanceTypeMapper.ConvertTypeName(SurveillanceType.SaleStarted));
            // ConvertTypeName also takes a value that is not a SurveillanceType; a string, even
            // one spelling a type name, gives "Unknown".
            Assert.Equal("Unknown", SurveillanceTypeMapper.ConvertTypeName("AgeVerification"));
        }

        [Fact]
        public void Only_warning_types_are_counted_as_warnings()
        {
            var requests = new List<SurveillanceRequest>
            {
                new SurveillanceRequest { SurveillanceType = SurveillanceType.MinAge },
                new SurveillanceRequest { SurveillanceType = SurveillanceType.VisualInspection },
                new SurveillanceRequest { SurveillanceType = SurveillanceType.AgeVerification },
            };

            // MinAge and VisualInspection count as warnings and AgeVerification does not, giving
            // "2 warnings".
            Assert.Equal("2 warnings", new WarningsConverter().Convert(requests, typeof(string), null, CultureInfo.InvariantCulture));
            // GetRange(2, 1) leaves only the AgeVerification request; zero warnings give an empty
            // string, not "0 warnings".
            Assert.Equal(string.Empty, new WarningsConverter().Convert(requests.GetRange(2, 1), typeof(string), null, CultureInfo.InvariantCulture));
        }
    }
}
