/*
 * Holds a bearer token value and its expiry time, stored in UTC.
 */
using System;

namespace Albelio.Services.DoctorAvailabilities
{
    public class AuthToken
    {
        public string Value { get; set; }
        public DateTime? ExpiresAt { get; set; }
    }
}
