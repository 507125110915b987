/*
 * Describes a SignalR hub by name, endpoint and client URL.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace SurveillanceService.Contract.SignalR
{
    public class HubInformationResponse
    {
        [Required]
        public string Endpoint { get; set; } = string.Empty;

        /// <summary>
        /// System.Text.Json builds the object through this constructor, which starts Name as empty;
        /// it then assigns each property found in the JSON through its setter.
        /// </summary>
        [JsonConstructor]
        public HubInformationResponse() : this(name: string.Empty) { }

        public HubInformationResponse(string name)
        {
            Name = name;
        }

        [Required]
        public string Name { get; set; }

        [Required]
        public Uri ClientUrl { get; set; } = null!;
    }
}
