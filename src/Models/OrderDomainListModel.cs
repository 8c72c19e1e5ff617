/*
 * Turns an order row into display strings: the customer name, a dd/MM/yyyy date and a grouped
 * price, with fixed placeholder text when a value is missing.
 */
using System;

namespace MireTec.Models
{
    public class OrderDomainListModel
    {
        private String _CustomerName;
        private String _RegOrder;
        private String _OrderPrice;

        public String CustomerName {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }

        public String RegOrder {
            get { return _RegOrder; }
            set { _RegOrder = value; }
        }

        public String OrderPrice {
            get { return _OrderPrice; }
            set { _OrderPrice = value; }
        }

        public OrderDomainListModel() { }
        public OrderDomainListModel(DAL.OrderDomainList data) {
            // Reads through data.Customer, so a row without its customer throws
            // NullReferenceException here.
            this.CustomerName = data.Customer.Name;
            this.RegOrder = !data.RegOrder.HasValue ? "Chưa cập nhật" : data.RegOrder.Value.ToString("dd/MM/yyyy");
            // Under "#,###", 1500000 becomes "1,500,000" with the current culture's separator, and
            // exactly 0 yields an empty string.
            this.OrderPrice = !data.OrderPrice.HasValue ? "Chưa cập nhật" : data.OrderPrice.Value.ToString("#,###");
        }
    }
}
