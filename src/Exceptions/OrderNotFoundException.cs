/*
 * Exception for a missing order, which can keep the order number it was thrown for.
 */
using System;

namespace Utilities.Exceptions
{
    public class OrderNotFoundException : Exception
    {
        public OrderNotFoundException()
        {
        }

        /// <summary>
        /// The order number is not passed to the base Exception, so Message keeps its default text.
        /// </summary>
        public OrderNotFoundException(string orderNumber)
        {
            OrderNumber = orderNumber;
        }

        private string OrderNumber { get; set; }
    }
}
