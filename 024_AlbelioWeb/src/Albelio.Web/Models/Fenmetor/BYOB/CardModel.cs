/*
 * Holds a card's sender, recipient, message and image URL, plus a flag marking it blank; the class
 * has no behaviour of its own.
 */
using System.Web.Mvc;
using FluentValidation.Attributes;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Web.Models.Fenmetor.BYOB
{
    public class CardModel
    {
        public int CardId { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public string Message { get; set; }
        public bool isBlank { get; set; }
        public string ImgUrl { get; set; }

    }
    
}
