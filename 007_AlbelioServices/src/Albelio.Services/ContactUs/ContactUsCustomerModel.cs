/*
 * Holds contact form fields. Message is stored as set, but is read back with line breaks turned
 * into HTML break tags.
 */
using System;

namespace Albelio.Services.ContactUs
{
    public class ContactUsCustomerModel
    {
        private string message;

        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string Subject { get; set; }
        public string Message
        {
            get
            {
                // For example, "Hi" + Environment.NewLine + "there" reads as "Hi<br />there". Only
                // the current platform's newline sequence is replaced, and null stays null.
                return message == null ? null : message.Replace(Environment.NewLine, "<br />");
            }
            set
            {
                message = value;
            }
        }
        public string FullName
        {
            // A missing part leaves a stray space. For example, FirstName "Ann" with a null
            // LastName gives "Ann ".
            get { return FirstName + " " + LastName; }
        }
    }
}
