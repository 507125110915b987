using System;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos
{
    public class FlightInfo
    {
        /// <summary>
        /// The trailing comments show sample values. Times are held in UTC as the names state.
        /// </summary>
        public string FlightNo { get; set; } // = 005,

        public string ConnectedAirport { get; set; } // = JFK,

        public string DestinationCode { get; set; } // = LHR,

        public string OriginCode { get; set; } 	// = GBL,

        public bool? IsCharterFlight { get; set; } // = False,

        public bool? IsCanceled { get; set; } // = False,

        public DateTime? ValidDateTimeUtc { get; set; } // = 2014-02-13T10:30:00,

        public bool? IsTaxExemptCustomer { get; set; } // = True,

        public string Airline { get; set; } // = ABC

        public DateTime? ScheduleDateTimeUtc { get; set; } // = 2014-02-10T10:30:00 }

        public string TransitAirport { get; set; } // TransitAirport = XYZ,

        public string CheckIn { get; set; } // CheckIn = E2,

        public string Gate { get; set; } // Gate = B4,

        public string StatusCode { get; set; } // StatusCode = FA,

        public DateTime? StatusDateTimeUtc { get; set; } // StatusDateTime = 2014-02-14T11:30:00,

        public string Belt { get; set; } // Belt = 4

        public bool? IsDelayed { get; set; } // IsDelayed=false

        /// <summary>
        /// Numeric ids stay null when the log omits them.
        /// </summary>
        public int? UniqueId { get; set; } // UniqueID=16800663

        public string LocalAirport { get; set; } // LocalAirport=CPH

        public string FinalAirport { get; set; } // FinalAirport=DRA

        public string FinalAirportName { get; set; } // FinalAirportName=Domestic Airport Q

        public string TravelType { get; set; } // TravelType=Departure

        public string PreviousAirport { get; set; } // PreviousAirport=DRA

        public string InboundFlightNo { get; set; } // InboundFlightNo=F5474

        public int? InboundUniqueId { get; set; } // InboundUniqueID=14559454

        public string FlightInfo1 { get; set; } // FlightInfo1=test 284 QM8

        public string FlightInfo2 { get; set; } // FlightInfo2=test QM7

        public string FlightInfo3 { get; set; } // FlightInfo3=test 12:45

        public string FlightInfo4 { get; set; } // FlightInfo4=test Rd. A4

        public string FlightInfo5 { get; set; } // FlightInfo5=test Safe Corridor

        public string CountryCode { get; set; } // CountryCode=TH




    }
}
