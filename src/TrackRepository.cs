/*
 * Fetches a vehicle's route for a date range from the track server named in app settings. Input
 * that looks like a plate is first exchanged for a device serial through the device server; any
 * other input is used as the serial itself. Every failure shows a message box and returns null, so
 * callers only need a null check.
 */
using System;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Windows;
using HttpRequester;

namespace Manager.Model
{
    public static class TrackRepository
    {
        public static TrackInfo Load(TrackRequest trackRequest)
        {
            try
            {
                var device = trackRequest.Device;
                // A null or blank reply from the device server stops the load here.
                var result = CheckPlate(device);
                if (result.IsNullOrEmpty())
                {
                    MessageBox.Show("Не удалось получить ответ на запрос номера прибора по номеру машины.", "Ошибка",
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    return null;
                }
                device = result;
                DateTime from;
                DateTime to;
                // An unset EndDate means a single day: BeginDate 10.03 00:00 gives a range from
                // 09.03 21:00 to 10.03 21:00. When both dates are set, each moves back three
                // hours, and equal dates are widened to one day.
                if (trackRequest.EndDate == DateTime.MinValue)
                {
                    from = trackRequest.BeginDate.AddDays(-1).AddHours(21);
                    to = from.AddDays(1);
                }
                else
                {
                    from = trackRequest.BeginDate.AddHours(-3);
                    to = trackRequest.EndDate.AddHours(-3);
                    if (to == from)
                        to = to.AddDays(1);
                }

                var trackInfo =
                    HttpJson.Get<TrackInfo>(
                        $"{ConfigurationManager.AppSettings["TrackServer"]}api/smarttrack?request=abouttrack&serial={device}&dateBegin={from.ToString()}&dateEnd={to.ToString()}");
                if (trackInfo == null || trackInfo.Locations.Count == 0)
                {
                    MessageBox.Show("Маршрут за этот период не найден", "Не получилось...",
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    return null;
                }
                return trackInfo;

            }
            catch (Exception ex)
            {
                MessageBox.Show("Получена ошибка при попытке найти маршрут за этот период:\n" + ex.Message, "Не получилось...",
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                return null;
            }
        }

        private static string CheckPlate(string plate)
        {
            // Matches a non-digit, three digits, two non-digits and two digits at the start, so
            // "A123BC77" goes to GetDeviceId and "123456" comes back unchanged. A null input
            // throws, and Load catches it.
            var regex = new Regex(@"^\D\d{3}\D{2}\d{2}");
            return !regex.IsMatch(plate) ? plate : GetDeviceId(plate);
        }

        private static string GetDeviceId(string plate)
        {
            var request = $"{ConfigurationManager.AppSettings["DeviceServer"]}?~Plate~={plate}&**GetDeviceId**";
            return HttpString.Get(request);
        }
    }
}
