/*
 * Checks the surveillance contract's JSON handling and type mapping: a request round-trips through
 * JsonSerialization.DefaultOptions, SurveillanceTypeParser maps enum values and detail classes
 * both ways, and the JsonElement and string extensions convert details. Each test builds its own
 * values.
 */
using System;
using System.Text.Json;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.Surveillance;
using Xunit;

namespace SelfServiceMonitor.Tests.SurveillanceContract
{
    public class SurveillanceContractTests
    {
        /// <summary>
        /// An age-verification request for store 12, POS 3, cart "12-3-77", needing age 18.
        /// </summary>
        private static SurveillanceRequest AgeRequest() => SurveillanceRequest.CreateAgeControlRequest(
            new SignalRMessageHeader(), new PosUnit { StoreNumber = 12, PosNumber = 3, PosName = "SCO 3" }, "12-3-77",
            new SurveillanceSaleInformation(), new AgeVerificationRequest { Message = "Beer", RequiredAge = 18 });

        [Fact]
        public void Request_TravelsAsCamelCaseJsonWithEnumNamesAndTypedDetails()
        {
            var json = JsonSerializer.Serialize(AgeRequest(), JsonSerialization.DefaultOptions);
            // Camel casing lowers only the first letter, so CartID is written as "cartID", and the
            // enum goes out by its name.
            Assert.Contains("\"surveillanceType\":\"AgeVerification\"", json);
            Assert.Contains("\"cartID\":\"12-3-77\"", json);

            // Renaming the key to "CARTID" makes the read succeed only if property names match
            // case-insensitively.
            var received = JsonSerializer.Deserialize<SurveillanceRequest>(json.Replace("\"cartID\"", "\"CARTID\""), JsonSerialization.DefaultOptions);
            Assert.Equal(SurveillanceType.AgeVerification, received.SurveillanceType);
            Assert.Equal("12-3-77", received.CartID);
            Assert.Equal(3, received.PosUnit.PosNumber);
            var details = received.DetailsAs<AgeVerificationRequest>();
            Assert.Equal(18, details.RequiredAge);
            // CanBeApprovedExternally is never set in AgeRequest, so its true value comes from the
            // contract itself.
            Assert.True(details.CanBeApprovedExternally);
        }

        [Fact]
        public void TypeParser_MapsClassNamesAndTypesBothWays()
        {
            Assert.Equal(SurveillanceType.AgeVerification, SurveillanceTypeParser.GetType<AgeVerificationResponse>());
            Assert.Equal(typeof(UnknownItemRequest), SurveillanceTypeParser.GetRequestType(SurveillanceType.UnknownItem));
            Assert.Equal(typeof(SaleCancelledResponse), SurveillanceTypeParser.GetResponseType(SurveillanceType.SaleCancelled));
            // A class with no surveillance mapping throws, as does ReceivingAssistance, which has
            // no request type mapped.
            Assert.Throws<ArgumentException>(() => SurveillanceTypeParser.GetType<SurveillanceRequest>());
            Assert.Throws<ArgumentException>(() => SurveillanceTypeParser.GetRequestType(SurveillanceType.ReceivingAssistance));
        }

        [Fact]
        public void JsonElementExtensions_KeepRuntimePropertiesAndReadNull()
        {
            // Declared as object, so the requiredAge check shows the element holds the runtime
            // type's properties, in camel case.
            object details = new AgeVerificationRequest { Message = "Wine", RequiredAge = 20 };
            var element = details.ToJsonElement();
            Assert.Equal(20, element.GetProperty("requiredAge").GetInt32());
            Assert.Equal("Wine", element.ToObject<AgeVerificationRequest>().Message);
            // A JSON null reads back as null; the string extension then accepts the PascalCase key
            // "RequiredAge".
            Assert.Null(JsonDocument.Parse("null").RootElement.ToObject<AgeVerificationRequest>());
            Assert.Equal(20, "{\"RequiredAge\":20}".ToClass<AgeVerificationRequest>().RequiredAge);
        }
    }
}
