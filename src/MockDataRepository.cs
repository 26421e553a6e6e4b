/*
 * Implements IDataSource with fixed in-memory sample rows instead of data read from a database or
 * server. Each method builds a fresh list on every call, so callers may change it freely, and
 * numbers its rows through Index from 0 upward. Rows carry display text in Column1 to Column4,
 * with "\n" splitting a cell into lines. Two methods wrap their list in Task.Run to fit an
 * asynchronous signature; the others return at once.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Manager.Model
{
    public class MockDataRepository : IDataSource
    {
        /// <summary>
        /// The first cell is a date followed by a priority line. The dates are today, tomorrow and
        /// the day after, printed by ToShortDateString in the current culture, so the text changes
        /// with the day and with regional settings.
        /// </summary>
        public List<TableModel> GetTasks()
        {
            List<TableModel> taskData = new List<TableModel>();

            taskData.Add(new TableModel() { Column1 = DateTime.Today.ToShortDateString() + "\nприориет 1", Column2 = "Задача №1", Index = 0 });
            taskData.Add(new TableModel() { Column1 = DateTime.Today.AddDays(1).ToShortDateString() + "\nприориет 2", Column2 = "Задача №2", Index = 1 });
            taskData.Add(new TableModel() { Column1 = DateTime.Today.AddDays(2).ToShortDateString() + "\nприориет 3", Column2 = "Задача №3", Index = 2 });

            return taskData;

        }

        /// <summary>
        /// Fixed time stamps go in Column1, a title in Column2 and a plate-style code in Column3.
        /// </summary>
        public List<TableModel> GetEvents()
        {
            return new List<TableModel>()
            {
               new TableModel{Column1="12.01 00:15", Column2 = "событие №1", Column3="A500AA93", Index = 0},
               new TableModel{Column1="12.01 01:15", Column2 = "событие №2", Column3="A888A93", Index = 1},
               new TableModel{Column1="12.01 10:15", Column2 = "событие №3", Column3="B221TT27", Index = 2}
            };
        }

        /// <summary>
        /// Column1 packs a time stamp, a status line and a request line into one cell separated by
        /// "\n"; Column2 holds free text.
        /// </summary>
        public List<TableModel> GetTrucks()
        {
            return new List<TableModel>()
            {
                new TableModel{Column1="12.01 00:15 \nПогружен \nЗаявка №1", Column2 = "Разная иформация о том, что могло бы быть", Index = 0},
                new TableModel{Column1="13.01 13:15 \nПогружен \nЗаявка №2", Column2 = "В России заявили об полном уничтожении запасов вещества, которым отравили Скрипаля", Index = 1},
                new TableModel{Column1="14.01 18:15 \nПогружен \nЗаявка №3", Column2 = "В конгрессе США не нашли связи между избирательной кампанией Трампа и Россией", Index = 2}
            };
        }

        public Task<List<TableModel>> GetActualRequests()
        {
            // Builds the list on a thread-pool thread only so a Task can be returned; an awaiting
            // caller receives that list.
            return Task.Run(() =>
            {
                return new List<TableModel>()
                {
                    new TableModel{Column1="12.01 00:15 №350",
                        Column2 = "Олимпийская чемпионка Игр в Сочи российская фигуристка Аделина" +
                                  " Сотникова рассказала о том, какие трудности ей пришлось испытать," +
                                  " когда она стала обладательницей золотой медали.",
                        Column3="25.07 \n31.07\n25000m\n25000m\n25000m",
                        Index = 0},
                    new TableModel{Column1="12.01 00:15 №350",
                        Column2 = "В начале 2018 года было принято решение открыть работы по модернизации «Ангары»: " +
                                  "облегчить ее, увеличить ее тяговооруженность и создать ракету в тяжелом классе. ",
                         Column3="25.08 \n31.08\n15000m\n15000m\n15000m", Index = 1},
                    new TableModel{Column1="12.01 00:15 №350",
                        Column2 = "Решение о начале работ над «Ангарой» принято еще в январе 1995 года. " +
                                  "Тогда же головным разработчиком назначен «Центр Хруничева», выпускающий, в частности, тяжелые ракеты «Протон».",
                         Column3="25.09 \n31.09\n35000m\n35000m\n35000m", Index = 2},
                    new TableModel{Column1="12.01 00:15 №350",
                        Column2 = "Пока стоимость «Ангары-А5» оценивается в 100 миллионов долларов.",
                         Column3="25.09 \n31.09\n35000m\n35000m\n35000m", Index = 3},
                };
            });
        }

        /// <summary>
        /// Returns the same three rows as GetTrucks, built anew on each call.
        /// </summary>
        public List<TableModel> GetAtps()
        {
            return new List<TableModel>()
            {
                new TableModel{Column1="12.01 00:15 \nПогружен \nЗаявка №1", Column2 = "Разная иформация о том, что могло бы быть", Index = 0},
                new TableModel{Column1="13.01 13:15 \nПогружен \nЗаявка №2", Column2 = "В России заявили об полном уничтожении запасов вещества, которым отравили Скрипаля", Index = 1},
                new TableModel{Column1="14.01 18:15 \nПогружен \nЗаявка №3", Column2 = "В конгрессе США не нашли связи между избирательной кампанией Трампа и Россией", Index = 2}
            };
        }

        public Task<List<TableModel>> GetCheck()
        {
            // Each row gives a date, a kind of object in Column2, an identifying name or plate in
            // Column3 and a phone number in Column4; this list is also built inside Task.Run.
            return Task.Run(() =>
            {
                return new List<TableModel>()
                {
                    new TableModel{Column1="18.03.2018", Column2 = "Водитель", Column3="Иванов Иван Иванович", Column4="+7(900)000-00-00", Index = 0},
                    new TableModel{Column1="18.03.2018", Column2 = "Автомобиль", Column3="Е234ЕЕ23", Column4="+7(900)000-00-00", Index = 1},
                    new TableModel{Column1="19.03.2018", Column2 = "Прицеп", Column3="AH733123", Column4="+7(900)000-00-00", Index = 2},
                };
            });
        }
    }
}
