/*
 * Tests the accreditation check list through DataSource and the Main view model, using rows stored
 * straight into the server database. The first test saves an edited driver, truck and trailer,
 * then reloads the list and its active count. The other two tests cover the waiting filter and the
 * indexes of the mock repository's rows.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Manager.Model;
using Manager.Model.SqlTables;
using Manager.VewModel;
using Xunit;

namespace Manager.Tests
{
    public class CheckTests
    {
        [Fact]
        public async Task ConfirmedWaitingAndDeletedItemsLeaveTheCheckAndItsCount()
        {
            var driver = Db.Server.Add(new AccreditationDriver { Surname = "Иванов", Name = Db.Unique("Иван"), CreateDate = DateTime.Now });
            // Db.Unique appends a space and eight hex digits, and Replace turns that space into a
            // hyphen. With no space left in the plate, Split(' ')[0] on Column3 in the lookups
            // below yields the whole plate.
            var truck = Db.Server.Add(new AccreditationTruck { Plate = Db.Unique("А123ВС93").Replace(' ', '-'), Brand = "КамАЗ" });
            var trailer = Db.Server.Add(new AccreditationTrailer { Plate = Db.Unique("АН7331").Replace(' ', '-') });
            var owner = Db.Server.Add(new User { UserName = Db.Unique("driver") });
            Db.Server.Add(new UserDriver { UserId = owner.Id, DriverId = driver.Id });

            var source = new DataSource();
            var count = await source.GetActivCheckCount();
            var rows = await source.GetCheck();
            var driverRow = rows.Single(r => r.Column2 == "Водитель" && r.Index == driver.Id);
            // The driver row's Column4 lists the names of bound users, each followed by a newline.
            // With one binding, it holds exactly that name and one "\n".
            Assert.Equal(owner.UserName + "\n", driverRow.Column4);
            var truckRow = rows.Single(r => r.Column2 == "Автомобиль" && r.Index == truck.Id);
            var trailerRow = rows.Single(r => r.Column2 == "Прицеп" && r.Index == trailer.Id);

            // As the card does: a copy is edited, and Equals tells that it changed.
            var loadedDriver = await source.GetDriver(driverRow.Index);
            var editedDriver = new AccreditationDriver(loadedDriver);
            Assert.True(editedDriver.Equals(loadedDriver));
            editedDriver.Confirm = true;
            Assert.False(editedDriver.Equals(loadedDriver));
            source.Update(editedDriver);
            var loadedTruck = await source.GetTruck(truckRow.Column3.Split(' ')[0]);
            var editedTruck = new AccreditationTruck(loadedTruck) { IsWait = true };
            Assert.False(editedTruck.Equals(loadedTruck));
            source.Update(editedTruck);
            // The trailer is changed in place rather than on a copy, since no Equals check is made
            // before it is saved.
            var editedTrailer = await source.GetTrailer(trailerRow.Column3.Split(' ')[0]);
            editedTrailer.IsDeleted = true;
            source.Update(editedTrailer);

            rows = await source.GetCheck();
            Assert.DoesNotContain(rows, r => r.Column2 == "Водитель" && r.Index == driver.Id);
            Assert.True(rows.Single(r => r.Column2 == "Автомобиль" && r.Index == truck.Id).IsWait);
            Assert.DoesNotContain(rows, r => r.Column2 == "Прицеп" && r.Index == trailer.Id);
            // All three stored items leave the active count, the waiting truck too, even though it
            // stays in the list as a waiting row.
            Assert.Equal(count - 3, await source.GetActivCheckCount());
        }

        [Fact]
        public async Task CheckListShowsWaitingOrNotWaitingItems()
        {
            var waiting = Db.Server.Add(new AccreditationTrailer { Plate = Db.Unique("wait"), IsWait = true });
            var fresh = Db.Server.Add(new AccreditationTrailer { Plate = Db.Unique("fresh") });

            var main = new Main();
            // Passing false loads only items that are not waiting. CheckShowMode(true) then
            // switches the table to waiting items only, and its result is read without an await.
            await main.LoadCheck(false);
            Assert.Contains(main.CheckTableData, r => r.Column3 == fresh.Plate);
            Assert.DoesNotContain(main.CheckTableData, r => r.Column3 == waiting.Plate);

            main.CheckShowMode(true);
            Assert.Contains(main.CheckTableData, r => r.Column3 == waiting.Plate);
            Assert.All(main.CheckTableData, r => Assert.True(r.IsWait));
        }

        [Fact]
        public async Task MockCheckRowsEachHaveTheirOwnIndex()
        {
            var rows = await new MockDataRepository().GetCheck();
            // Indexes must run 0, 1, 2 and so on in row order, so each row has its own index and
            // none repeats.
            Assert.Equal(Enumerable.Range(0, rows.Count), rows.Select(r => r.Index));
        }
    }
}
