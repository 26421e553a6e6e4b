/*
 * Tests the request lists and the request card against places, a culture, a company and a
 * dispatcher. xUnit builds a new class instance for each test, so these rows are stored fresh
 * every time. AddRequest stores a shipping request bound to those rows with a given status. Loaded
 * opens a RequestProcessor card and waits for its load to finish before the test reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Manager.Model;
using Manager.Model.SqlTables;
using Manager.VewModel;
using Xunit;

namespace Manager.Tests
{
    public class RequestTests
    {
        private readonly Places _load = Db.Server.Add(new Places { Name = Db.Unique("Элеватор"), Latitude = 45.1m, Longitude = 38.9m });
        private readonly Places _unload = Db.Server.Add(new Places { Name = Db.Unique("Порт"), Latitude = 44.7m, Longitude = 37.8m });
        private readonly Cultures _culture = Db.Server.Add(new Cultures { Name = Db.Unique("Пшеница") });
        private readonly CompanyClient _company = Db.Server.Add(new CompanyClient { Name = Db.Unique("Агро") });
        private readonly User _dispatcher;

        public RequestTests()
        {
            // Field initializers run before this body, so _company already has its database Id
            // here.
            _dispatcher = Db.Server.Add(new User { FullName = Db.Unique("Диспетчер"), CompanyId = _company.Id });
        }

        [Fact]
        public async Task ActualRequestsShowNewThenInWorkWithPlacesCultureAndDispatcher()
        {
            // The count is taken before the three requests are stored. Statuses 0 and 1 are each
            // expected to add one and status 2 none, which gives before + 2.
            var before = new DataSource().GetActivRequestCount();
            var inWork = AddRequest(1);
            var fresh = AddRequest(0);
            var archived = AddRequest(2);

            var source = new DataSource();
            var rows = await source.GetActualRequests();

            var freshRow = rows.Single(r => r.Index == fresh.Id);
            // Column1 has other text before the status, so only its ending is compared. Column2
            // and Column3 join their parts with newlines.
            Assert.EndsWith("Новая заявка", freshRow.Column1);
            Assert.Equal($"{_load.Name}\n{_unload.Name}\n{_culture.Name}", freshRow.Column2);
            Assert.Equal($"{_dispatcher.FullName}\n{_company.Name}", freshRow.Column3);
            Assert.EndsWith("В работе", rows.Single(r => r.Index == inWork.Id).Column1);
            // The new request sorts before the one in work, even though it was stored after it.
            Assert.True(rows.FindIndex(r => r.Index == fresh.Id) < rows.FindIndex(r => r.Index == inWork.Id));
            Assert.DoesNotContain(rows, r => r.Index == archived.Id);
            Assert.Equal(before + 2, source.GetActivRequestCount());
        }

        [Fact]
        public async Task RequestCardLoadsPlacesAndShippingDaysAndSavesAChangedPlace()
        {
            var request = AddRequest(0);
            Db.Server.Add(new RequestShippingDay { ShippingId = request.Id, Date = new DateTime(2026, 12, 1), Volume = 25 });
            Db.Server.Add(new RequestShippingDay { ShippingId = request.Id, Date = new DateTime(2026, 12, 2), Volume = 30 });

            var card = await Loaded(request.Id);
            Assert.Equal(_load.Name, card.LoadPlaceName);
            Assert.Equal(_unload.Name, card.UnloadPlaceName);
            // Places stores coordinates as decimals, and the card's positions are expected to
            // compare equal to the doubles, so 45.1m reads back as 45.1.
            Assert.Equal(45.1, card.LoadPosition.Lat);
            Assert.Equal(37.8, card.UnloadPosition.Lng);
            // The volumes are sorted before comparing, because the order in which the card loads
            // the days is not asserted.
            Assert.Equal(new[] { 25, 30 }, card.ShippingDay.Select(d => d.Volume).OrderBy(v => v));

            _unload.Name = Db.Unique("Новый порт");
            _unload.Latitude = 44.9m;
            // Both places are passed though only _unload changed; the last assertion shows _load
            // comes through unchanged.
            await new DataSource().Update(new List<Places> { _load, _unload });

            card = await Loaded(request.Id);
            Assert.Equal(_unload.Name, card.UnloadPlaceName);
            Assert.Equal(44.9, card.UnloadPosition.Lat);
            Assert.Equal(_load.Name, card.LoadPlaceName);
        }

        private RequestShipping AddRequest(int status)
        {
            return Db.Server.Add(new RequestShipping
            {
                Status = status,
                PlaceLoad = _load.Id,
                PlaceUnload = _unload.Id,
                CultureId = _culture.Id,
                DispatcherId = _dispatcher.Id,
                DateCreate = DateTime.Now
            });
        }

        private static async Task<RequestProcessor> Loaded(int requestNum)
        {
            var card = new RequestProcessor(requestNum);
            var loaded = new TaskCompletionSource<bool>();
            card.PropertyChanged += (sender, e) =>
            {
                // Load is not awaited, so the ShippingDay notification marks the end of loading.
                // TrySetResult lets the event fire more than once without throwing.
                if (e.PropertyName == nameof(RequestProcessor.ShippingDay))
                    loaded.TrySetResult(true);
            };
            card.Load();
            // If the notification never comes, WaitAsync throws a TimeoutException after 30
            // seconds, so the test fails instead of hanging.
            await loaded.Task.WaitAsync(TimeSpan.FromSeconds(30));
            return card;
        }
    }
}
