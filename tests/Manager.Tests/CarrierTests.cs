/*
 * Database-backed tests of DataSource's carrier queries. Each test adds its own clients through
 * Db.Crm, with a random phone and INN and a name made unique by Db.Unique, then reads them back
 * through a new DataSource. One test checks the carrier count, newest-first paging, the text of a
 * row and search by phone, INN and name. The other checks that each carrier-card query returns
 * only the rows of the client it is asked for.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Manager.Model;
using Manager.Model.SqlTables;
using Xunit;

namespace Manager.Tests
{
    public class CarrierTests
    {
        private static readonly Random Random = new Random();

        [Fact]
        public async Task CarriersPageNewestFirstWithinTheCountAndAreFoundByPhoneInnAndName()
        {
            var source = new DataSource();
            // The count is taken before adding, so the test holds whatever rows the table already
            // has.
            var before = await source.GetAllAtpCount();
            var older = AddClient("ООО Plate");
            var newer = AddClient("ООО Зерновоз");

            Assert.Equal(before + 2, await source.GetAllAtpCount());
            // Page 0 of size 2 must hold the two clients just added, the later one first.
            var page = await source.GetAtps(0, 2);
            Assert.Equal(new[] { newer.Client.Id, older.Client.Id }, page.Select(r => r.Index));
            // A row's second column joins the full name and the phone prefixed with 8, on two
            // lines.
            Assert.Equal($"{newer.Requisites.FullName}\nтелефон: 8{newer.Client.Phone}", page[0].Column2);
            // Page 1 of size 1 is the second-newest client.
            Assert.Equal(older.Client.Id, Assert.Single(await source.GetAtps(1, 1)).Index);

            // Searches with the phone written as 8 (xxx) rest. For example, phone 9123456789
            // becomes "8 (912) 3456789".
            var phone = "8 (" + older.Client.Phone.Substring(0, 3) + ") " + older.Client.Phone.Substring(3);
            Assert.Equal(older.Client.Id, Assert.Single(await Search(source, phone)).Index);
            Assert.Equal(newer.Client.Id, Assert.Single(await Search(source, newer.Requisites.Inn)).Index);
            // A word that names a column stays text inside the searched literal.
            Assert.Equal(older.Client.Id, Assert.Single(await Search(source, older.Requisites.FullName)).Index);
        }

        [Fact]
        public async Task CarrierCardReadsOnlyItsClientsData()
        {
            var carrier = AddClient("ИП Перевозчик");
            var other = AddClient("ИП Другой");
            var id = carrier.Client.Id;
            Db.Crm.Add(new ClientQuaratraComment { ClientId = id, Text = "Позвонить", DateCreate = DateTime.Now });
            Db.Crm.Add(new ClientQuaratraComment { ClientId = id, Text = "Выслать договор", DateCreate = DateTime.Now });
            // A comment of another client, which GetQuaratraComment must not return.
            Db.Crm.Add(new ClientQuaratraComment { ClientId = other.Client.Id, Text = "Чужой", DateCreate = DateTime.Now });
            Db.Crm.Add(new ClientQuaratraSteps { ClientId = id, Step = 3, DateUpdate = DateTime.Now });
            Db.Crm.Add(new ClientQuaratraContract { ClientId = id, Number = "Д-17", Date = DateTime.Now });
            Db.Crm.Add(new InvoiceOkep { ClientId = id, Number = "С-5", Date = DateTime.Now, Paid = true });

            var source = new DataSource();
            Assert.Equal(carrier.Client.Phone, (await source.GetQuaratraClient(id)).Phone);
            Assert.Equal(carrier.Requisites.Inn, (await source.GetQuaratraClientRequisites(id)).Inn);
            // Sorted before comparing, because the query's order is not asserted.
            Assert.Equal(new[] { "Выслать договор", "Позвонить" },
                (await source.GetQuaratraComment(id)).Select(c => c.Text).OrderBy(t => t));
            Assert.Equal(3, (await source.GetClientsSteps(id)).Step);
            Assert.Equal("Д-17", (await source.GetClientQuaratraContract(id)).Number);
            var invoice = await source.GetInvoiceOkep(id);
            Assert.Equal("С-5", invoice.Number);
            Assert.True(invoice.Paid);
        }

        private static Task<System.Collections.Generic.List<TableModel>> Search(DataSource source, string text)
        {
            return source.AtpSearch(new SearchConditions { Tab = 4, Text = text });
        }

        private static (ClientQuaratra Client, ClientQuaratraRequisites Requisites) AddClient(string name)
        {
            // The phone is 9 followed by nine random digits, ten digits in all, and the INN is
            // nine random digits followed by 1.
            var client = Db.Crm.Add(new ClientQuaratra { Phone = "9" + Random.Next(100000000, 999999999), DateCreate = DateTime.Now });
            var requisites = Db.Crm.Add(new ClientQuaratraRequisites
            {
                ClientId = client.Id,
                FullName = Db.Unique(name),
                Inn = Random.Next(100000000, 999999999).ToString() + "1"
            });
            return (client, requisites);
        }
    }
}
