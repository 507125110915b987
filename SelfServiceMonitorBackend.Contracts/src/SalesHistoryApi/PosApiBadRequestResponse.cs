/*
 * Carries an error type, message and Guid reference describing a bad request.
 */
using System;

namespace SelfServiceMonitorBackend.Contracts.SalesHistoryApi
{
    public class PosApiBadRequestResponse
   {
      public string Type { get; set; }
      public string Message { get; set; }
      public Guid Reference { get; set; }
   }
}
