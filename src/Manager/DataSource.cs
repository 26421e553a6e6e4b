/*
 * Reads and writes the data behind the manager's tables through two MySqlEngine instances. One is
 * built from the "QuaratraServer" connection string and serves requests, places, users, companies,
 * accreditation records, trips and photos. The other is built from "QuaratraCrm" and serves client
 * records, requisites, comments, steps, scans, invoices and contracts. Most public methods wrap a
 * synchronous query in Task.Run: they open a SqlQuery for one table type, add condition strings,
 * and hand it back to the same engine for Select, Count, Delete, Insert or Update. Lookups by many
 * ids are joined with Or conditions, matched in memory with FirstOrDefault, and flattened into
 * TableModel rows whose columns hold newline-separated text.
 */
using MySqlRequester;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Manager.Model.SqlTables;
using Manager.VewModel;
using System.IO;
using System.Drawing;
using System.Windows;

namespace Manager.Model
{
    /// <summary>
    /// Implements IDataSource. Each instance holds its own two engines, so the constructor builds
    /// both and reads the culture table before any other method can be called.
    /// </summary>
    public class DataSource : IDataSource
    {
        /// <summary>
        /// Engine for the "QuaratraServer" connection; every request, place, user, company,
        /// accreditation, trip and photo query goes through it.
        /// </summary>
        private readonly MySqlEngine _sqlEngine;
        /// <summary>
        /// Engine for the "QuaratraCrm" connection; only the client methods use it, together with
        /// their requisites, comments, steps, scans, invoices and contracts.
        /// </summary>
        private readonly MySqlEngine _sqlQuaratra;
        /// <summary>
        /// Culture rows are read once in the constructor and never refreshed. GetActualRequests
        /// matches request.CultureId against this list, so a culture added later shows as an empty
        /// line until a new DataSource is created.
        /// </summary>
        private readonly List<Cultures> _cultures;

        public DataSource()
        {
            // The ConnectionStrings indexer returns null for a name missing from the config, and
            // reading ConnectionString then throws. Both entries must therefore exist before the
            // object can be built.
            var str = ConfigurationManager.ConnectionStrings["QuaratraServer"].ConnectionString;
            _sqlEngine = new MySqlEngine(str);
            // Engine errors are shown as a modal error box. The handler is attached before the
            // culture select below, so an error raised during that select already reaches it.
            _sqlEngine.GetError += (sender, s) => { MessageBox.Show(s, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error); };

            _cultures = _sqlEngine.Select<Cultures>();

            // The same local string is reused for the CRM connection; the first engine has already
            // taken its copy.
            str  = ConfigurationManager.ConnectionStrings["QuaratraCrm"].ConnectionString;
            _sqlQuaratra = new MySqlEngine(str);
            _sqlQuaratra.GetError += (sender, s) => { MessageBox.Show(s, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error); };
        }

        /// <summary>
        /// Doubles every backslash and single quote so the value can sit between '...' in a
        /// condition string; for example O'Neil\x becomes O''Neil\\x. A null input returns null,
        /// and string interpolation then writes nothing between the quotes.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Returns a new empty list on each call without touching the database; GetEvents and
        /// GetRequests behave the same way.
        /// </summary>
        public List<Model.TableModel> GetTasks()
        {
            return new List<TableModel>();
        }

        public List<Model.TableModel> GetEvents()
        {
            return new List<TableModel>();
        }

        /// <summary>
        /// Returns three fixed rows built in code rather than read from the database. Index runs 0,
        /// 1, 2, and Column1 holds a time, a status word and a number on separate lines.
        /// </summary>
        public List<Model.TableModel> GetTrucks()
        {
            return new List<TableModel>()
                  {
                     new TableModel()
                     {
                          Column1 = "12.01 00:15 \nПогружен \nЗаявка №1",
                          Column2 = "Разная иформация о том, что могло бы быть",
                          Index = 0,
                     },
                     new TableModel()
                     {
                          Column1 = "13.01 13:15 \nПогружен \nЗаявка №2",
                          Column2 = "В России заявили об полном уничтожении запасов вещества, которым отравили Скрипаля",
                          Index = 1,
                     },
                     new TableModel()
                     {
                          Column1 = "14.01 18:15 \nПогружен \nЗаявка №3",
                          Column2 = "В конгрессе США не нашли связи между избирательной кампанией Трампа и Россией",
                          Index = 2,
                     },
                  };
        }

        /// <summary>
        /// Runs GetPlacesByIds on a thread-pool thread. The caller's list is not modified, because
        /// the helper reassigns its parameter to a deduplicated copy.
        /// </summary>
        public async Task<List<Places>> GetPlacesByIdsAsync(List<int> pIds)
        {
            return await Task.Run(() => GetPlacesByIds(pIds));
        }

        private List<Places> GetPlacesByIds(List<int> pIds)
        {
            // Duplicates are dropped so each place gets one Or condition. GetActualRequests passes
            // load and unload ids together, and these often repeat.
            pIds = pIds.Distinct().ToList();
            using (SqlQuery q = _sqlEngine.OpenQuery(typeof(Places)))
            {
                // Each id adds one Or condition, so ids [3, 7] ask for Id = 3 or Id = 7.
                foreach (var id in pIds)
                    q.Or($"Id = {id}");

                var place = _sqlEngine.Select<Places>(q);
                return place;
            }
        }

        /// <summary>
        /// Same pattern as GetPlacesByIds, for company rows. GetActualRequests uses it to name each
        /// dispatcher's company.
        /// </summary>
        private List<CompanyClient> GetCompanyByIds(List<int> pIds)
        {
            pIds = pIds.Distinct().ToList();
            using (SqlQuery q = _sqlEngine.OpenQuery(typeof(CompanyClient)))
            {
                foreach (var id in pIds)
                    q.Or($"Id = {id}");

                var comp = _sqlEngine.Select<CompanyClient>(q);
                return comp;
            }
        }

        /// <summary>
        /// Unlike the place and company helpers, an empty list returns an empty result at once
        /// without building a query. The three GetUsersFor methods reach this case when no link
        /// rows match.
        /// </summary>
        private List<User> GetUsersByIds(List<int> pIds)
        {
            if (pIds.Count == 0)
                return new List<User>();
                pIds = pIds.Distinct().ToList();

            using (SqlQuery q = _sqlEngine.OpenQuery(typeof(User)))
            {
                foreach (var id in pIds)
                    q.Or($"Id = {id}");

                var user = _sqlEngine.Select<User>(q);
                return user;
            }
        }

        /// <summary>
        /// Builds rows for requests whose Status is 0 or 1. It reads the requests, then fetches all
        /// referenced places, dispatchers and the dispatchers' companies in three batched queries,
        /// and matches them per request in memory. Rows for Status 0 come first and rows for Status
        /// 1 follow, each group in the order Select returned them. Index holds the request Id.
        /// Column1 holds the time and status, Column2 the load place, unload place and culture, and
        /// Column3 the dispatcher and company.
        /// </summary>
        public async Task<List<Model.TableModel>> GetActualRequests()
        {
            return await Task.Run(() =>
            {
                var list = new List<TableModel>();

                List<RequestShipping> requests;
                using (SqlQuery sq = _sqlEngine.OpenQuery(typeof(RequestShipping)))
                {
                    sq.Or("Status = 0");
                    sq.Or("Status = 1");
                    requests = _sqlEngine.Select<RequestShipping>(sq);
                }

                // With no requests the method returns before the lookups, which would otherwise
                // run without any id conditions.
                if (requests.Count == 0)
                    return list;

                // Load and unload ids share one list, so a single query fetches both kinds of
                // place.
                var idplaces = requests.Select(x => x.PlaceLoad).ToList();
                idplaces.AddRange(requests.Select(x => x.PlaceUnload).ToList());
                var places = GetPlacesByIds(idplaces);

                var idDispatcher = requests.Select(x => x.DispatcherId).ToList();
                var users = GetUsersByIds(idDispatcher);

                // Company ids come from the users found, not from the requests. A dispatcher
                // missing from the User table therefore also leaves the company line empty.
                var idCompany = users.Select(x => x.CompanyId).ToList();
                var companies = GetCompanyByIds(idCompany);

                foreach (var request in requests.Where(x => x.Status == 0))
                {
                    var row = new TableModel() { Index = request.Id };
                    var sbTitle = new StringBuilder();

                    // The dd.MM.yyyy HH:mm format gives a two-digit day, month, hour and minute on
                    // a 24-hour clock, followed by a newline and the status text.
                    sbTitle.Append(request.DateCreate.ToString("dd.MM.yyyy HH:mm"));
                    sbTitle.Append("\n");
                    sbTitle.Append(request.Status.ToStringStatus());

                    row.Column1 = sbTitle.ToString();

                    var sbText = new StringBuilder();
                    // StringBuilder.Append with a null string adds nothing. A missing place or
                    // culture therefore becomes an empty line, while the newlines still keep three
                    // lines.
                    sbText.Append(places.FirstOrDefault(x => x.Id == request.PlaceLoad)?.Name);
                    sbText.Append("\n");
                    sbText.Append(places.FirstOrDefault(x => x.Id == request.PlaceUnload)?.Name);
                    sbText.Append("\n");
                    sbText.Append(_cultures.FirstOrDefault(x => x.Id == request.CultureId)?.Name);

                    row.Column2 = sbText.ToString();

                    var sbDispatcher = new StringBuilder();
                    var user = users.FirstOrDefault(x => x.Id == request.DispatcherId);
                    // When no user matches DispatcherId, Column3 is an empty string.
                    if (user != null)
                    {
                        sbDispatcher.Append(user.FullName);
                        sbDispatcher.Append("\n");
                        sbDispatcher.Append(companies.FirstOrDefault(x => x.Id == user.CompanyId)?.Name);
                    }

                    row.Column3 = sbDispatcher.ToString();

                    list.Add(row);
                }

                // Same row layout as the loop above, applied to Status 1, so these rows come after
                // every Status 0 row.
                foreach (var request in requests.Where(x => x.Status == 1))
                {
                    var row = new TableModel() { Index = request.Id };
                    var sbTitle = new StringBuilder();

                    sbTitle.Append(request.DateCreate.ToString("dd.MM.yyyy HH:mm"));
                    sbTitle.Append("\n");
                    sbTitle.Append(request.Status.ToStringStatus());

                    row.Column1 = sbTitle.ToString();

                    var sbText = new StringBuilder();
                    sbText.Append(places.FirstOrDefault(x => x.Id == request.PlaceLoad)?.Name);
                    sbText.Append("\n");
                    sbText.Append(places.FirstOrDefault(x => x.Id == request.PlaceUnload)?.Name);
                    sbText.Append("\n");
                    sbText.Append(_cultures.FirstOrDefault(x => x.Id == request.CultureId)?.Name);

                    row.Column2 = sbText.ToString();

                    var sbDispatcher = new StringBuilder();
                    var user = users.FirstOrDefault(x => x.Id == request.DispatcherId);
                    if (user != null)
                    {
                        sbDispatcher.Append(user.FullName);
                        sbDispatcher.Append("\n");
                        sbDispatcher.Append(companies.FirstOrDefault(x => x.Id == user.CompanyId)?.Name);
                    }

                    row.Column3 = sbDispatcher.ToString();

                    list.Add(row);
                }
                return list;
            });
        }

        /// <summary>
        /// Updates the places one after another on a background thread, and the Task completes
        /// after the last Update call. If an Update throws, the remaining places are skipped and
        /// the Task faults.
        /// </summary>
        internal Task Update(List<Places> places)
        {
            return Task.Run(() =>
            {
                foreach (var place in places)
                {
                    _sqlEngine.Update(place);
                }
            });
        }

        /// <summary>
        /// Synchronous, unlike most methods here: it blocks the caller until Count returns the
        /// number of requests with Status 0 or 1, the same filter GetActualRequests uses.
        /// </summary>
        public int GetActivRequestCount()
        {
            using (SqlQuery sq = _sqlEngine.OpenQuery(typeof(RequestShipping)))
            {
                sq.Or("Status = 0");
                sq.Or("Status = 1");
                return _sqlEngine.Count(sq);
            }
        }

        public List<Model.TableModel> GetRequests()
        {
            return new List<TableModel>();
        }

        /// <summary>
        /// Pages through CRM clients newest first: it orders by Id descending, skips step * size
        /// rows and takes size rows. With step 2 and size 20 it skips 40 and returns rows 41 to 60,
        /// so step 0 is the first page.
        /// </summary>
        public async Task<List<TableModel>> GetAtps(int step, int size)
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlQuaratra.OpenQuery(typeof(ClientQuaratra)))
                {
                    q.OrderByDescending("Id");
                    q.Skip(step * size);
                    q.Take(size);
                    var list = _sqlQuaratra.Select<ClientQuaratra>(q);
                    // An empty page returns before CreateTableRows, which would otherwise run a
                    // requisites query with no ClientId conditions.
                    if (list.Count == 0)
                        return new List<TableModel>();

                    return CreateTableRows(list);
                }
            });
        }

        /// <summary>
        /// Counts every client row with no conditions. Paired with the size passed to GetAtps, it
        /// gives the number of pages.
        /// </summary>
        public async Task<int> GetAllAtpCount()
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlQuaratra.OpenQuery(typeof(ClientQuaratra)))
                {
                    return _sqlQuaratra.Count(q);
                }
            });
        }

        /// <summary>
        /// Makes one row per client from a single batched requisites query that asks only for
        /// ClientId and FullName. Column2 is the full name, a newline, then "телефон: 8" followed
        /// by the stored phone; Phone "1234567890" ends in "телефон: 81234567890". A client with no
        /// requisites gets an empty name, because concatenation treats null as empty. Rows keep the
        /// order of cList.
        /// </summary>
        private List<TableModel> CreateTableRows(List<ClientQuaratra> cList)
        {
            List<ClientQuaratraRequisites> clients;
            using (SqlQuery q = _sqlQuaratra.OpenQuery(typeof(ClientQuaratraRequisites)))
            {
                foreach (var client in cList)
                {
                    q.Or($"ClientId = {client.Id}");
                }

                q.Field("ClientId");
                q.Field("FullName");

                clients = _sqlQuaratra.Select<ClientQuaratraRequisites>(q);
            }

            return cList.Select(clientQuaratra => new TableModel()
            {
                Index = clientQuaratra.Id,
                Column2 = clients.FirstOrDefault(c => c.ClientId == clientQuaratra.Id)?.FullName + "\nтелефон: 8" + clientQuaratra.Phone
            }).ToList();
        }

        /// <summary>
        /// Returns the driver with this Id, or null when no row matches.
        /// </summary>
        public async Task<AccreditationDriver> GetDriver(int driverId)
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(AccreditationDriver)))
                {
                    q.And($"Id = {driverId}");

                    var driver = _sqlEngine.Select<AccreditationDriver>(q).FirstOrDefault();
                    return driver;
                }
            });
        }

        /// <summary>
        /// Collects accreditation records still to be checked: drivers, then trucks, then trailers
        /// whose Confirm and IsDeleted are both 'false'. No IsWait condition is added, so records
        /// marked as waiting are included and carry that flag in IsWait; GetActivCheckCount
        /// excludes them. Each group goes through its Select helper, which also lists the bound
        /// users.
        /// </summary>
        public async Task<List<TableModel>> GetCheck()
        {
            return await Task.Run(() =>
            {
                var list = new List<TableModel>();
                List<AccreditationDriver> drivers;
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(AccreditationDriver)))
                {
                    // Flags are compared as the quoted strings 'false' and 'true' throughout this
                    // class.
                    q.And("Confirm = 'false'");
                    q.And("IsDeleted = 'false'");
                    drivers = _sqlEngine.Select<AccreditationDriver>(q);
                    list.AddRange(SelectDrivers(drivers));
                }

                List<AccreditationTruck> trucks;
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(AccreditationTruck)))
                {
                    q.And("Confirm = 'false'");
                    q.And("IsDeleted = 'false'");
                    trucks = _sqlEngine.Select<AccreditationTruck>(q);
                    list.AddRange(SelectTrucks(trucks));
                }

                List<AccreditationTrailer> trailers;
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(AccreditationTrailer)))
                {
                    q.And("Confirm = 'false'");
                    q.And("IsDeleted = 'false'");
                    trailers = _sqlEngine.Select<AccreditationTrailer>(q);
                    list.AddRange(SelectTrailers(trailers));
                }

                return list;
            });
        }

        /// <summary>
        /// Finds the users linked to any of these trailers through UserTrailer rows, then sets each
        /// user's Binding to the ids of the requested trailers it links to. A user linked to
        /// trailers 4 and 9 gets Binding [4, 9], and SelectTrailers then lists that user under both
        /// trailers. When no links match, GetUsersByIds returns an empty list.
        /// </summary>
        public List<User> GetUsersForTrailers(List<int> trailersId)
        {
            using (SqlQuery q = _sqlEngine.OpenQuery(typeof(UserTrailer)))
            {
                foreach (var id in trailersId)
                    q.Or($"TrailerId = {id}");
                var usersTrailers = _sqlEngine.Select<UserTrailer>(q);

                var userIds = usersTrailers.Select(x => x.UserId).ToList();
                var users = GetUsersByIds(userIds);

                foreach (var user in users)
                {
                    user.Binding = usersTrailers.Where(x => x.UserId == user.Id).Select(x => x.TrailerId).ToList();
                }

                return users;
            }
        }

        /// <summary>
        /// Writes the driver on the calling thread. The three Update overloads differ only in the
        /// record type.
        /// </summary>
        public void Update(AccreditationDriver driver)
        {
            _sqlEngine.Update(driver);
        }


        public void Update(AccreditationTruck truck)
        {
            _sqlEngine.Update(truck);
        }

        public void Update(AccreditationTrailer trailer)
        {
            _sqlEngine.Update(trailer);
        }

        /// <summary>
        /// Searches the three accreditation tables for an exact match on the escaped text: drivers
        /// by name parts and both phones, and trucks and trailers by plate. Each query also gets an
        /// And condition on IsDeleted. Results come in the order drivers, trucks, trailers. When
        /// all three are empty, a message box says nothing was found and the empty list is still
        /// returned.
        /// </summary>
        public async Task<List<TableModel>> AccSearch(SearchConditions search)
        {
            return await Task.Run(() =>
            {
                var text = EscapeSql(search.Text);
                var retList = new List<TableModel>();
                List<AccreditationDriver> drivers;
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(AccreditationDriver)))
                {
                    q.Or($"Name = '{text}'");
                    q.Or($"Surname = '{text}'");
                    q.Or($"MiddleName = '{text}'");
                    q.Or($"Phone1 = '{text}'");
                    q.Or($"Phone2 = '{text}'");
                    // bool.ToString gives "True" or "False", and lowering it gives the 'true' or
                    // 'false' form used in the other conditions.
                    q.And($"IsDeleted = '{search.IsDeleted.ToString().ToLower()}'");
                    drivers = _sqlEngine.Select<AccreditationDriver>(q);
                    retList.AddRange(SelectDrivers(drivers));
                }

                List<AccreditationTruck> trucks;
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(AccreditationTruck)))
                {
                    q.Or($"Plate = '{text}'");
                    q.And($"IsDeleted = '{search.IsDeleted.ToString().ToLower()}'");
                    trucks = _sqlEngine.Select<AccreditationTruck>(q);
                    retList.AddRange(SelectTrucks(trucks));
                }

                List<AccreditationTrailer> trailers;
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(AccreditationTrailer)))
                {
                    q.Or($"Plate = '{text}'");
                    q.And($"IsDeleted = '{search.IsDeleted.ToString().ToLower()}'");
                    trailers = _sqlEngine.Select<AccreditationTrailer>(q);
                    retList.AddRange(SelectTrailers(trailers));
                }

                if (retList.Count == 0)
                    MessageBox.Show("По этому запросу ничего не найдено.", "");

                return retList;
            }
            );
        }

        /// <summary>
        /// Finds CRM clients in two ways and appends both results. The first search matches the
        /// phone produced by Tools.ToCRMPhone from the raw text. The second takes client ids from
        /// requisites rows that match INN, names, head's name, head's phone or plate. The ~
        /// conditions are passed to the engine as written. The combined list goes to
        /// CreateTableRows in that order.
        /// </summary>
        public async Task<List<TableModel>> AtpSearch(SearchConditions search)
        {
            return await Task.Run(() =>
            {
                var text = EscapeSql(search.Text);
                var clientQuaratra = new List<ClientQuaratra>();
                using (SqlQuery q = _sqlQuaratra.OpenQuery(typeof(ClientQuaratra)))
                {
                    // ToCRMPhone receives the raw search text, not the escaped copy, and its
                    // result is escaped afterwards.
                    q.Or($"Phone = '{EscapeSql(Tools.ToCRMPhone(search.Text))}'");
                    clientQuaratra.AddRange(_sqlQuaratra.Select<ClientQuaratra>(q));
                }

                using (SqlQuery q = _sqlQuaratra.OpenQuery(typeof(ClientQuaratraRequisites)))
                {
                    q.Or($"Inn = '{text}'");
                    q.Or($"FullName ~ '{text}'");
                    q.Or($"ShortName ~ '{text}'");
                    q.Or($"HeadsName ~ '{text}'");
                    q.Or($"HeadsPhone = '{EscapeSql(Tools.ToCRMPhone(search.Text))}'");
                    q.Or($"Plate = '{text}'");
                    q.Field("ClientId");
                    // Only the ClientId field is selected, so Select<int> yields the ids directly.
                    var clientsId = _sqlQuaratra.Select<int>(q);
                    using (SqlQuery q1 = _sqlQuaratra.OpenQuery(typeof(ClientQuaratra)))
                    {
                        foreach (var id in clientsId)
                        {
                            q1.Or($"Id = {id}");
                        }

                        // The second client select runs only when at least one requisites row
                        // matched and added an Id condition.
                        if (q1.CondOr.Count > 0)
                            clientQuaratra.AddRange(_sqlQuaratra.Select<ClientQuaratra>(q1));
                    }
                }

                return CreateTableRows(clientQuaratra);
            });
        }

        /// <summary>
        /// Gathers users whose UserName equals the text or whose full name or email matches by ~.
        /// It adds every user of a company matching by name, legal address, INN or OGRN. Company
        /// ids come from a Field("Id") select, and the user-by-company query runs only when some
        /// exist. Distinct, which relies on how User defines equality, is applied before
        /// CreateTableRows adds company names.
        /// </summary>
        public async Task<List<TableModel>> UserSearch(SearchConditions search)
        {
            return await Task.Run(() =>
            {
                var text = EscapeSql(search.Text);
                var users = new List<User>();
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(User)))
                {
                    q.Or($"UserName = '{text}'");
                    q.Or($"FullName ~ '{text}'");
                    q.Or($"Email ~ '{text}'");
                    users.AddRange(_sqlEngine.Select<User>(q));
                }

                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(CompanyClient)))
                {
                    q.Or($"Name ~ '{text}'");
                    q.Or($"LegalAddress ~ '{text}'");
                    q.Or($"Inn = '{text}'");
                    q.Or($"Ogrn = '{text}'");
                    q.Field("Id");
                    var companies = _sqlEngine.Select<int>(q);

                    if (companies.Count > 0)
                    {
                        using (SqlQuery q1 = _sqlEngine.OpenQuery(typeof(User)))
                        {
                            foreach (var comp in companies)
                            {
                                q1.Or($"CompanyId = {comp}");
                            }

                            users.AddRange(_sqlEngine.Select<User>(q1));
                        }
                    }
                }

                // A warning box appears when neither query found a user, and the empty list still
                // goes on to CreateTableRows.
                if (users.Count == 0)
                    MessageBox.Show("По этому запросу ничего не найдено", "Не получилось", MessageBoxButton.OK, MessageBoxImage.Warning);

                return CreateTableRows(users.Distinct().ToList());
            });
        }

        /// <summary>
        /// Loads the UserCurrentWork rows with the given status and passes them to TripsToTable.
        /// </summary>
        public async Task<List<TableModel>> LoadTrips(int status)
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(UserCurrentWork)))
                {
                    q.Or($"Status = {status}");
                    var trips = _sqlEngine.Select<UserCurrentWork>(q);
                    return TripsToTable(trips);
                }
            });
        }

        /// <summary>
        /// Fetches the users and trucks named by all trips in two batched queries and makes one row
        /// per trip, in trip order. Index is the trip's UserId, not a trip id. Column2 is the
        /// user's full name, Column3 the truck plate and Column4 the step id as text. A missing
        /// user or truck leaves its column null.
        /// </summary>
        private List<TableModel> TripsToTable(List<UserCurrentWork> trips)
        {
            var tables = new List<TableModel>();

            List<User> users;
            using (SqlQuery q = _sqlEngine.OpenQuery(typeof(User)))
            {
                foreach (var trip in trips)
                {
                    q.Or($"Id = {trip.UserId}");
                }

                users = _sqlEngine.Select<User>(q);
            }

            List<AccreditationTruck> trucks;
            using (SqlQuery q = _sqlEngine.OpenQuery(typeof(AccreditationTruck)))
            {
                foreach (var trip in trips)
                {
                    q.Or($"Id = {trip.TruckId}");
                }
                trucks = _sqlEngine.Select<AccreditationTruck>(q);
            }

            foreach (var trip in trips)
            {
                tables.Add(new TableModel()
                {
                    Column2 = users.FirstOrDefault(x => x.Id == trip.UserId)?.FullName,
                    Column3 = trucks.FirstOrDefault(x => x.Id == trip.TruckId)?.Plate,
                    Column4 = trip.StepId.ToString(),
                    Index = trip.UserId
                });
            }

            return tables;
        }

        /// <summary>
        /// Sums three counts of records awaiting a check: drivers, trucks and trailers whose
        /// Confirm, IsDeleted and IsWait are all 'false'. Each query is opened on its own table and
        /// passed to GetCount, which adds the shared conditions.
        /// </summary>
        public async Task<int> GetActivCheckCount() => await Task.Run(() =>
        {
            var i = 0;
            using (SqlQuery q = _sqlEngine.OpenQuery(typeof(AccreditationDriver)))
            {
                i += GetCount(q);
            }

            using (SqlQuery q = _sqlEngine.OpenQuery(typeof(AccreditationTruck)))
            {
                i += GetCount(q);
            }

            using (SqlQuery q = _sqlEngine.OpenQuery(typeof(AccreditationTrailer)))
            {
                i += GetCount(q);
            }

            return i;
        });

        /// <summary>
        /// Returns the request with this id, or null when none matches.
        /// </summary>
        public async Task<RequestShipping> GetRequest(int num) => await Task.Run(() =>
        {
            using (SqlQuery q = _sqlEngine.OpenQuery(typeof(RequestShipping)))
            {
                q.And($"id = {num}");
                var result = _sqlEngine.Select<RequestShipping>(q);
                return result.FirstOrDefault();
            }
        });

        /// <summary>
        /// Adds the three shared conditions to the caller's query in place. Passing the same query
        /// twice would add them again.
        /// </summary>
        private int GetCount(SqlQuery q)
        {
            q.And("Confirm = 'false'");
            q.And("IsDeleted = 'false'");
            q.And("IsWait = 'false'");

            return _sqlEngine.Count(q);
        }

        /// <summary>
        /// Makes one row per driver. Column1 is the creation date from ToString, Column2 the label
        /// "Водитель", and Column3 the surname, name and middle name joined by spaces. Column4
        /// lists the users bound to the driver. The bound users come from one GetUsersForDrivers
        /// call for the whole list, and an empty list returns at once without that call.
        /// </summary>
        private List<TableModel> SelectDrivers(List<AccreditationDriver> list)
        {
            var retList = new List<TableModel>();
            if (list.Count == 0)
            {
                return retList;
            }

            var ids = list.Select(x => x.Id).ToList();
            var users = GetUsersForDrivers(ids);

            foreach (var driver in list)
            {
                retList.Add(new TableModel()
                {
                    Column1 = driver.CreateDate.ToString(),
                    Column2 = "Водитель",
                    Column3 = driver.Surname + " " + driver.Name + " " + driver.MiddleName,
                    Column4 = users.Where(x => x.Binding.Contains(driver.Id))
                        .Aggregate("", (current, user) => current + (user.UserName + "\n")),
                    Index = driver.Id,
                    IsWait = driver.IsWait
                });
            }

            return retList;
        }

        /// <summary>
        /// Same layout as SelectDrivers with the label "Автомобиль". Column3 is the plate and brand
        /// joined by a space, and bindings come from GetUsersForTrucks.
        /// </summary>
        private List<TableModel> SelectTrucks(List<AccreditationTruck> list)
        {
            var retList = new List<TableModel>();
            if (list.Count == 0)
            {
                return retList;
            }

            var ids = list.Select(x => x.Id).ToList();
            var users = GetUsersForTrucks(ids);

            foreach (var truck in list)
            {
                retList.Add(new TableModel()
                {
                    Column1 = truck.CreateDate.ToString(),
                    Column2 = "Автомобиль",
                    Column3 = truck.Plate + " " + truck.Brand,
                    Column4 = users.Where(x => x.Binding.Contains(truck.Id))
                        .Aggregate("", (current, user) => current + (user.UserName + "\n")),
                    Index = truck.Id,
                    IsWait = truck.IsWait
                });
            }

            return retList;
        }

        /// <summary>
        /// Same layout as SelectDrivers with the label "Прицеп". Column3 holds only the plate, and
        /// bindings come from GetUsersForTrailers.
        /// </summary>
        private List<TableModel> SelectTrailers(List<AccreditationTrailer> list)
        {
            var retList = new List<TableModel>();
            if (list.Count == 0)
            {
                return retList;
            }

            var ids = list.Select(x => x.Id).ToList();
            var users = GetUsersForTrailers(ids);

            foreach (var trailer in list)
            {
                retList.Add(new TableModel()
                {
                    Column1 = trailer.CreateDate.ToString(),
                    Column2 = "Прицеп",
                    Column3 = trailer.Plate,
                    Column4 = users.Where(x => x.Binding.Contains(trailer.Id))
                        .Aggregate("", (current, user) => current + (user.UserName + "\n")),
                    Index = trailer.Id,
                    IsWait = trailer.IsWait
                });
            }

            return retList;
        }

        /// <summary>
        /// Exact plate match after escaping. Returns the first matching truck, or null; GetTrailer
        /// does the same for trailers.
        /// </summary>
        public async Task<AccreditationTruck> GetTruck(string plate) => await Task.Run(() =>
        {
            using (SqlQuery q = _sqlEngine.OpenQuery(typeof(AccreditationTruck)))
            {
                q.And($"Plate = '{EscapeSql(plate)}'");
                var result = _sqlEngine.Select<AccreditationTruck>(q);
                return result.FirstOrDefault();
            }
        });

        public async Task<AccreditationTrailer> GetTrailer(string plate) => await Task.Run(() =>
        {
            using (SqlQuery q = _sqlEngine.OpenQuery(typeof(AccreditationTrailer)))
            {
                q.And($"Plate = '{EscapeSql(plate)}'");
                var result = _sqlEngine.Select<AccreditationTrailer>(q);
                return result.FirstOrDefault();
            }
        });

        /// <summary>
        /// Same as GetUsersForTrailers, but through UserTruck links, so Binding holds truck ids.
        /// </summary>
        public List<User> GetUsersForTrucks(List<int> trucksId)
        {
            using (SqlQuery q = _sqlEngine.OpenQuery(typeof(UserTruck)))
            {
                foreach (var id in trucksId)
                    q.Or($"TruckId = {id}");
                var usersTrucks = _sqlEngine.Select<UserTruck>(q);

                var userIds = usersTrucks.Select(x => x.UserId).ToList();
                var users = GetUsersByIds(userIds);

                foreach (var user in users)
                {
                    user.Binding = usersTrucks.Where(x => x.UserId == user.Id).Select(x => x.TruckId).ToList();
                }

                return users;
            }
        }

        /// <summary>
        /// Same as GetUsersForTrailers, but through UserDriver links, so Binding holds driver ids.
        /// </summary>
        public List<User> GetUsersForDrivers(List<int> driversId)
        {
            using (SqlQuery q = _sqlEngine.OpenQuery(typeof(UserDriver)))
            {
                foreach (var id in driversId)
                    q.Or($"DriverId = {id}");
                var usersDrivers = _sqlEngine.Select<UserDriver>(q);

                var userIds = usersDrivers.Select(x => x.UserId).ToList();
                var users = GetUsersByIds(userIds);

                foreach (var user in users)
                {
                    user.Binding = usersDrivers.Where(x => x.UserId == user.Id).Select(x => x.DriverId).ToList();
                }

                return users;
            }
        }

        /// <summary>
        /// Returns every RequestShippingDay row whose ShippingId is this request's id, in the order
        /// the engine returns them.
        /// </summary>
        public async Task<List<RequestShippingDay>> GetRequestShippingDay(int requestId) => await Task.Run(() =>
        {
            using (SqlQuery q = _sqlEngine.OpenQuery(typeof(RequestShippingDay)))
            {
                q.And($"ShippingId = {requestId}");
                return _sqlEngine.Select<RequestShippingDay>(q);
            }
        });

        /// <summary>
        /// Pages through users newest first, with the same skip and take arithmetic as GetAtps.
        /// </summary>
        public async Task<List<TableModel>> GetUsers(int step, int size)
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(User)))
                {
                    q.OrderByDescending("Id");
                    q.Skip(step * size);
                    q.Take(size);
                    var list = _sqlEngine.Select<User>(q);
                    if (list.Count == 0)
                        return new List<TableModel>();

                    return CreateTableRows(list);
                }
            });
        }

        /// <summary>
        /// Resolves every user's company in one query and makes one row per user. Index is the user
        /// Id, Column2 the full name, Column3 the company name or "" when none is found, and
        /// IsChecked is cleared.
        /// </summary>
        private List<TableModel> CreateTableRows(List<User> uList)
        {
            var compList = new List<CompanyClient>();
            using (SqlQuery c = _sqlEngine.OpenQuery(typeof(CompanyClient)))
            {
                foreach (var user in uList)
                {
                    c.Or($"Id = {user.CompanyId}");
                }

                compList = _sqlEngine.Select<CompanyClient>(c);
            }

            var tableList = uList.Select(user => new TableModel()
            {
                Index = user.Id,
                Column2 = user.FullName,
                Column3 = compList.FirstOrDefault(x => x.Id == user.CompanyId)?.Name ?? "",
                IsChecked = false
            }).ToList();

            return tableList;
        }

        public async Task<int> GetAllUsersCount()
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(User)))
                {
                    var count = _sqlEngine.Count(q);
                    return count;
                }
            });
        }

        /// <summary>
        /// Deletes the User rows whose Id is in the list and returns the value from Delete. Only
        /// User rows are removed here; the driver, truck and trailer links have their own delete
        /// methods below.
        /// </summary>
        public async Task<int> DeleteUsers(List<int> users)
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(User)))
                {
                    foreach (var id in users)
                        q.Or($"Id = {id}");

                    var del = _sqlEngine.Delete(q);
                    return del;
                }
            });
        }

        /// <summary>
        /// Returns the Id of each UserDriver link row for these users, not the driver ids;
        /// DeleteUsersDrivers deletes by exactly these ids.
        /// </summary>
        public async Task<List<int>> GetDriverForUser(List<int> users)
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(UserDriver)))
                {
                    foreach (var id in users)
                        q.Or($"UserId = {id}");

                    var list = _sqlEngine.Select<UserDriver>(q).Select(u => u.Id).ToList();
                    return list;
                }
            });
        }

        /// <summary>
        /// Returns the UserTrailer link row ids for these users, which is the input
        /// DeleteUsersTrailers expects.
        /// </summary>
        public async Task<List<int>> GetTrailerForUser(List<int> users)
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(UserTrailer)))
                {
                    foreach (var id in users)
                        q.Or($"UserId = {id}");

                    var list = _sqlEngine.Select<UserTrailer>(q).Select(u => u.Id).ToList();
                    return list;
                }
            });
        }

        /// <summary>
        /// Returns the UserTruck link row ids for these users, which is the input DeleteUsersTrucks
        /// expects.
        /// </summary>
        public async Task<List<int>> GetTruckForUser(List<int> users)
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(UserTruck)))
                {
                    foreach (var id in users)
                        q.Or($"UserId = {id}");

                    var list = _sqlEngine.Select<UserTruck>(q).Select(u => u.Id).ToList();
                    return list;
                }
            });
        }

        /// <summary>
        /// An empty list returns 0 without building a query. Otherwise it deletes UserDriver rows
        /// by their own Id and returns the value from Delete.
        /// </summary>
        public async Task<int> DeleteUsersDrivers(List<int> list)
        {
            return await Task.Run(() =>
            {
                if (list.Count == 0)
                {
                    return 0;
                }

                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(UserDriver)))
                {
                    foreach (var id in list)
                        q.Or($"Id = {id}");

                    var del = _sqlEngine.Delete(q);
                    return del;
                }
            });
        }

        /// <summary>
        /// Same as DeleteUsersDrivers, for UserTruck link rows.
        /// </summary>
        public async Task<int> DeleteUsersTrucks(List<int> list)
        {
            return await Task.Run(() =>
            {
                if (list.Count == 0)
                {
                    return 0;
                }

                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(UserTruck)))
                {
                    foreach (var id in list)
                        q.Or($"Id = {id}");

                    var del = _sqlEngine.Delete(q);
                    return del;
                }
            });
        }

        /// <summary>
        /// Same as DeleteUsersDrivers, for UserTrailer link rows.
        /// </summary>
        public async Task<int> DeleteUsersTrailers(List<int> list)
        {
            return await Task.Run(() =>
            {
                if (list.Count == 0)
                {
                    return 0;
                }

                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(UserTrailer)))
                {
                    foreach (var id in list)
                        q.Or($"Id = {id}");

                    var del = _sqlEngine.Delete(q);
                    return del;
                }
            });
        }

        /// <summary>
        /// Returns the user with this Id, or null.
        /// </summary>
        public async Task<User> GetUserById(int id)
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(User)))
                {
                    q.Or($"Id = {id}");
                    var user = _sqlEngine.Select<User>(q).FirstOrDefault();
                    return user;
                }
            });
        }

        /// <summary>
        /// Returns the company with this Id, or null.
        /// </summary>
        public async Task<CompanyClient> GetCompanyClient(int id)
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(CompanyClient)))
                {
                    q.Or($"Id = {id}");
                    var company = _sqlEngine.Select<CompanyClient>(q).FirstOrDefault();
                    return company;
                }
            });
        }

        /// <summary>
        /// Selects only the Name field, giving one string per company row.
        /// </summary>
        public async Task<List<string>> GetAllCompanies()
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(CompanyClient)))
                {
                    q.Field("Name");
                    var companies = _sqlEngine.Select<string>(q);
                    return companies;
                }
            });
        }

        /// <summary>
        /// Exact name match after escaping. When names repeat, the first row returned wins.
        /// </summary>
        public async Task<CompanyClient> GetCompany(string selectCompanyName)
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(CompanyClient)))
                {
                    q.Or($"Name = '{EscapeSql(selectCompanyName)}'");
                    var company = _sqlEngine.Select<CompanyClient>(q).FirstOrDefault();
                    return company;
                }
            });
        }

        /// <summary>
        /// An Id of 0 sends the record to Insert, and any other Id sends it to Update. The method
        /// accepts any ISqlTable, not only companies.
        /// </summary>
        public async Task Save<T>(T company) where T : ISqlTable => await Task.Run(() =>
        {
            if (company.Id == 0)
            {
                _sqlEngine.Insert(company);
            }
            else
            {
                _sqlEngine.Update(company);
            }
        });

        /// <summary>
        /// Returns the first requisites row for this client on the CRM connection, or null.
        /// </summary>
        public async Task<ClientQuaratraRequisites> GetQuaratraClientRequisites(int clientId)
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlQuaratra.OpenQuery(typeof(ClientQuaratraRequisites)))
                {
                    q.Or($"ClientId = {clientId}");
                    return _sqlQuaratra.Select<ClientQuaratraRequisites>(q).FirstOrDefault();
                }
            });
        }

        /// <summary>
        /// Returns the CRM client with this Id, or null.
        /// </summary>
        public async Task<ClientQuaratra> GetQuaratraClient(int clientId)
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlQuaratra.OpenQuery(typeof(ClientQuaratra)))
                {
                    q.Or($"Id = {clientId}");
                    var clientsQuaratra = _sqlQuaratra.Select<ClientQuaratra>(q);
                    return clientsQuaratra.FirstOrDefault();
                }
            });
        }

        /// <summary>
        /// Returns every comment row for this client, possibly an empty list.
        /// </summary>
        public async Task<List<ClientQuaratraComment>> GetQuaratraComment(int clientId)
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlQuaratra.OpenQuery(typeof(ClientQuaratraComment)))
                {
                    q.Or($"ClientId = {clientId}");
                    var commentsQuaratra = _sqlQuaratra.Select<ClientQuaratraComment>(q);
                    return commentsQuaratra;
                }
            });
        }

        /// <summary>
        /// Returns the first steps row for this client, or null.
        /// </summary>
        public async Task<ClientQuaratraSteps> GetClientsSteps(int clientId)
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlQuaratra.OpenQuery(typeof(ClientQuaratraSteps)))
                {
                    q.Or($"ClientId = {clientId}");
                    var steps = _sqlQuaratra.Select<ClientQuaratraSteps>(q);
                    return steps.FirstOrDefault();
                }
            });
        }

        /// <summary>
        /// Loads the first stored image whose ClientId and Type match, and decodes its bytes into a
        /// Bitmap; it returns null when none is stored. The Bitmap constructor throws if the bytes
        /// are not a supported image format, and the caller owns the returned Bitmap.
        /// </summary>
        public async Task<Bitmap> GetScan(int clientId, int documentId)
        {
            return await Task.Run(() =>
            {
                Bitmap bitmap = null;
                using (SqlQuery q = _sqlQuaratra.OpenQuery(typeof(ImageStorage)))
                {
                    q.And($"ClientId = {clientId}");
                    q.And($"Type = {documentId}");
                    var image = _sqlQuaratra.Select<ImageStorage>(q).FirstOrDefault();
                    if (image != null)
                    {
                        // GDI+ reads the stream for as long as the bitmap lives, so it stays open.
                        bitmap = new Bitmap(new MemoryStream(image.Content));
                    }
                }

                return bitmap;
            });
        }

        /// <summary>
        /// Returns the first invoice row for this client, or null.
        /// </summary>
        public async Task<InvoiceOkep> GetInvoiceOkep(int clientId)
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlQuaratra.OpenQuery(typeof(InvoiceOkep)))
                {
                    q.Or($"ClientId = {clientId}");
                    return _sqlQuaratra.Select<InvoiceOkep>(q).FirstOrDefault();
                }
            });
        }

        /// <summary>
        /// Returns the first contract row for this client, or null.
        /// </summary>
        public async Task<ClientQuaratraContract> GetClientQuaratraContract(int clientId)
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlQuaratra.OpenQuery(typeof(ClientQuaratraContract)))
                {
                    q.Or($"ClientId = {clientId}");
                    var contractsQuaratra = _sqlQuaratra.Select<ClientQuaratraContract>(q);
                    return contractsQuaratra.FirstOrDefault();
                }
            });
        }

        /// <summary>
        /// Reads from the main server, not the CRM: it finds the image row whose Model is 'adriver'
        /// and whose ModelId is the driver id. Returns null when none exists.
        /// </summary>
        public async Task<ImagesRepository> GetUserPhoto(int driverId)
        {
            return await Task.Run(() =>
            {
                using (SqlQuery q = _sqlEngine.OpenQuery(typeof(ImagesRepository)))
                {
                    q.And("Model = 'adriver'");
                    q.And($"ModelId = {driverId}");

                    return _sqlEngine.Select<ImagesRepository>(q).FirstOrDefault();
                }
            });
        }
    }
}
