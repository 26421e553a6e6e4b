/*
 * Row shape for request_shipping_days: a dated Volume for one request. ShippingId maps the
 * request_id column, so the property and column names differ.
 */
using System;
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("request_shipping_days")]
    public class RequestShippingDay : ISqlTable {
        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("request_id")]
        public int ShippingId { get; set; }

        [SqlNames("date")]
        public DateTime Date { get; set; }

        [SqlNames("volume")]
        public int Volume { get; set; }
    }
}
