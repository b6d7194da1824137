using System;
using System.IO;
using System.Linq;
using Albelio.Core.Domain.Doctor;

namespace Albelio.Core
{
    public static partial class CommonHelper
    {
        /// <summary>
        /// The date and hour a consultation's appointment starts at (its first interval); null without an appointment
        /// </summary>
        public static DateTime? GetAppointmentDateAndHour(this Consultation consultation)
        {
            var appointment = consultation?.DoctorAppointment;
            if (appointment == null)
                return null;
            var firstInterval = appointment.AppointmentIntervals.OrderBy(i => i.StartHour).FirstOrDefault();
            return appointment.AppointmentDate.Date + (firstInterval?.StartHour ?? TimeSpan.Zero);
        }

        /// <summary>
        /// Whether a file's first bytes are those of the file type its extension names
        /// </summary>
        public static bool FileSignatureMatchesExtension(Stream stream, string extension)
        {
            byte[][] signatures;
            switch (extension?.ToLowerInvariant())
            {
                case ".pdf": signatures = new[] { new byte[] { 0x25, 0x50, 0x44, 0x46 } }; break;
                case ".jpg":
                case ".jpeg": signatures = new[] { new byte[] { 0xFF, 0xD8, 0xFF } }; break;
                case ".png": signatures = new[] { new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A } }; break;
                case ".doc":
                case ".xls": signatures = new[] { new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 } }; break;
                case ".docx":
                case ".xlsx": signatures = new[] { new byte[] { 0x50, 0x4B, 0x03, 0x04 } }; break;
                default: return false;
            }

            var header = new byte[signatures.Max(s => s.Length)];
            stream.Position = 0;
            var read = stream.Read(header, 0, header.Length);
            return signatures.Any(s => read >= s.Length && s.SequenceEqual(header.Take(s.Length)));
        }

        /// <summary>
        /// The age in whole years of someone born on the given day
        /// </summary>
        public static int GetAgeFromBirthDay(DateTime birthDay)
        {
            var today = DateTime.Today;
            var age = today.Year - birthDay.Year;
            return birthDay.Date > today.AddYears(-age) ? age - 1 : age;
        }

        /// <summary>
        /// The text without diacritics (ă, ș, ț become a, s, t)
        /// </summary>
        public static string RemoveDiacritics(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            var letters = text.Normalize(System.Text.NormalizationForm.FormD)
                .Where(c => System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.NonSpacingMark);
            return new string(letters.ToArray()).Normalize(System.Text.NormalizationForm.FormC);
        }
    }
}
