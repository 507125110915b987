/*
 * Says whether a password is valid; PasswordExpiryUtc may be null.
 */
using System;

namespace ChainWeb.Shell.Contracts.Cashiers
{
    public class PasswordValidityStatus
    {
        public bool IsPasswordValid { get; set; }

        public DateTime? PasswordExpiryUtc { get; set; }
    }
}
