/*
 * Tests the user pages of Main and the user calls of DataSource on users stored straight into the
 * server database, all under a company made fresh for each test. The tests cover paging, deleting
 * checked rows together with their driver, truck and trailer bindings, saving a user into one
 * company and moving it to another, and listing trips in work. Each result is checked by reading
 * back what was stored.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Manager.Model;
using Manager.Model.SqlTables;
using Manager.VewModel;
using Xunit;

namespace Manager.Tests
{
    public class UserTests
    {
        private readonly CompanyClient _company = Db.Server.Add(new CompanyClient { Name = Db.Unique("Агрохолдинг") });

        [Fact]
        public async Task UsersPageNewestFirstWithCompaniesAndStaysWithinTheCount()
        {
            // Users are stored in order, so users[2] is the newest. With page size 2, page 0 holds
            // users[2] and then users[1]; this relies on no other user being stored in between.
            var users = Enumerable.Range(0, 3).Select(i => AddUser()).ToList();
            var main = new Main { PageStepSize = 2 };

            await main.LoadUsersTable();
            Assert.Equal(new[] { users[2].Id, users[1].Id }, main.UsersTableData.Select(r => r.Index));
            Assert.Equal(users[2].FullName, main.UsersTableData[0].Column2);
            Assert.Equal(_company.Name, main.UsersTableData[0].Column3);

            // Page 1 starts with the third newest user, users[0].
            main.CurrentStep++;
            await main.LoadUsersTable();
            Assert.Equal(users[0].Id, main.UsersTableData[0].Index);

            var count = await new DataSource().GetAllUsersCount();
            // A step past the last page is clamped. With count 7 and page size 2, the pages run
            // from 0 to 3, and (7 - 1) / 2 gives 3, which still holds a row.
            main.CurrentStep = count;
            await main.LoadUsersTable();
            Assert.Equal((count - 1) / 2, main.CurrentStep);
            Assert.NotEmpty(main.UsersTableData);
        }

        [Fact]
        public async Task DeletingRemovesOnlyTheCheckedUsersWithTheirBindings()
        {
            var kept = AddUser();
            var deleted = AddUser();
            // Bound to no accreditation row that another test reads.
            Db.Server.Add(new UserDriver { UserId = kept.Id, DriverId = -1 });
            Db.Server.Add(new UserDriver { UserId = deleted.Id, DriverId = -2 });
            Db.Server.Add(new UserTruck { UserId = deleted.Id, TruckId = -3 });
            Db.Server.Add(new UserTrailer { UserId = deleted.Id, TrailerId = -4 });
            var source = new DataSource();
            var main = new Main { PageStepSize = 2 };
            // The two users just stored are the newest, so both sit on page 0 and can be checked
            // there.
            await main.LoadUsersTable();

            // Nothing is checked yet, so this call deletes nothing.
            await main.DeleteSelectedUsers();
            Assert.NotNull(await source.GetUserById(deleted.Id));

            main.UsersTableData.Single(r => r.Index == deleted.Id).IsChecked = true;
            await main.DeleteSelectedUsers();

            // Deleting a checked user also removes its driver, truck and trailer bindings, while
            // the unchecked user keeps its own driver binding.
            Assert.Null(await source.GetUserById(deleted.Id));
            Assert.NotNull(await source.GetUserById(kept.Id));
            var ids = new List<int> { deleted.Id };
            Assert.Empty(await source.GetDriverForUser(ids));
            Assert.Empty(await source.GetTruckForUser(ids));
            Assert.Empty(await source.GetTrailerForUser(ids));
            Assert.Single(await source.GetDriverForUser(new List<int> { kept.Id }));
            Assert.DoesNotContain(main.UsersTableData, r => r.Index == deleted.Id);
        }

        [Fact]
        public async Task UserIsCreatedInACompanyAndMovedToAnother()
        {
            var other = Db.Server.Add(new CompanyClient { Name = Db.Unique("Элеватор") });
            var source = new DataSource();
            var count = await source.GetAllUsersCount();
            Assert.Contains(other.Name, await source.GetAllCompanies());

            // As the user window saves: the company chosen by name, then Save.
            var user = new User { FullName = Db.Unique("Петров Пётр"), UserName = Db.Unique("petrov"), Email = "petrov@example.com" };
            // GetCompany finds the company by name, and its Id is set on the user before Save.
            user.CompanyId = (await source.GetCompany(_company.Name)).Id;
            await source.Save(user);
            Assert.Equal(count + 1, await source.GetAllUsersCount());

            // Save fills user.Id for a new user, which this lookup relies on. The second Save
            // updates the user rather than adding one, so the count stays at count + 1.
            var opened = await source.GetUserById(user.Id);
            Assert.Equal(user.Email, opened.Email);
            Assert.Equal(_company.Name, (await source.GetCompanyClient(opened.CompanyId)).Name);
            opened.CompanyId = (await source.GetCompany(other.Name)).Id;
            await source.Save(opened);

            Assert.Equal(count + 1, await source.GetAllUsersCount());
            // GetUsers(0, 1) is a first page of one row, which is the newest user, and its Column3
            // now names the new company.
            var row = Assert.Single(await source.GetUsers(0, 1));
            Assert.Equal(user.Id, row.Index);
            Assert.Equal(other.Name, row.Column3);
        }

        [Fact]
        public async Task TripsInWorkOpenTheirUser()
        {
            var driver = AddUser();
            var idle = AddUser();
            var truck = Db.Server.Add(new AccreditationTruck { Plate = Db.Unique("К777КК") });
            Db.Server.Add(new UserCurrentWork { UserId = driver.Id, TruckId = truck.Id, Status = 1, StepId = 2 });
            // Only work with status 1 is expected in the trips table, so idle's status 0 row must
            // not appear.
            Db.Server.Add(new UserCurrentWork { UserId = idle.Id, TruckId = truck.Id, Status = 0 });

            var main = new Main();
            await main.SelectTrips();

            var row = main.TripsTableData.Single(r => r.Column2 == driver.FullName);
            Assert.Equal(truck.Plate, row.Column3);
            // Column4 holds StepId as text, Column3 holds the truck plate, and Index holds the
            // user's id.
            Assert.Equal("2", row.Column4);
            Assert.Equal(driver.Id, row.Index);
            Assert.DoesNotContain(main.TripsTableData, r => r.Column2 == idle.FullName);
        }

        private User AddUser()
        {
            return Db.Server.Add(new User { FullName = Db.Unique("Сидоров"), UserName = Db.Unique("user"), CompanyId = _company.Id });
        }
    }
}
