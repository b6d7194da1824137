/*
 * Order entity with its statuses, amounts and links. The order, payment and shipping statuses are
 * stored as int ids, and OrderStatus and PaymentStatus read and write two of them as enums by
 * casting. OrderItems is created on first read.
 */
using System;
using System.Collections.Generic;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Payments;

namespace Albelio.Core.Domain.Orders
{
    /// <summary>
    /// Represents an order
    /// </summary>
    public partial class Order : BaseEntity
    {
        private ICollection<OrderItem> _orderItems;

        public Guid OrderGuid { get; set; }

        public int StoreId { get; set; }

        public int CustomerId { get; set; }

        public int BillingAddressId { get; set; }

        public int OrderStatusId { get; set; }

        public int PaymentStatusId { get; set; }

        public int ShippingStatusId { get; set; }

        public string PaymentMethodSystemName { get; set; }

        public decimal OrderSubtotalInclTax { get; set; }

        public decimal OrderSubTotalDiscountInclTax { get; set; }

        public decimal OrderShippingExclTax { get; set; }

        public decimal OrderTax { get; set; }

        public decimal OrderTotal { get; set; }

        public decimal RefundedAmount { get; set; }

        public DateTime? PaidDateUtc { get; set; }

        public bool Deleted { get; set; }

        public DateTime CreatedOnUtc { get; set; }

        public virtual Address BillingAddress { get; set; }

        public virtual Customer Customer { get; set; }

        public virtual ICollection<OrderItem> OrderItems
        {
            // Creates an empty list on first read when none was assigned, so callers can add items
            // without a null check.
            get { return _orderItems ?? (_orderItems = new List<OrderItem>()); }
            // Protected, so only the class or a derived type can replace the whole collection.
            protected set { _orderItems = value; }
        }

        public OrderStatus OrderStatus
        {
            // A plain cast: an id such as 15, which names no OrderStatus member, still yields
            // OrderStatus value 15 with no error.
            get { return (OrderStatus)this.OrderStatusId; }
            set { this.OrderStatusId = (int)value; }
        }

        public PaymentStatus PaymentStatus
        {
            get { return (PaymentStatus)this.PaymentStatusId; }
            set { this.PaymentStatusId = (int)value; }
        }
    }
}
