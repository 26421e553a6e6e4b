/*
 * Compares the integer AppVersion setting with a version number read from the update server, then
 * downloads the update archive if the user agrees. Outcomes go out through EndLoad: 0 means there
 * is no newer version, 3 means the user declined, and 1 or 2 mean the archive was downloaded and
 * the user chose to close now or to keep working. A failed check or download only shows a message
 * and raises no event.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;

namespace Manager.Model
{
    public class Updater
    {
        private readonly int _currentVersion;
        private readonly string _server;

        public Updater()
        {
            // Construction throws if AppVersion is missing or not an integer.
            _currentVersion = int.Parse(ConfigurationManager.AppSettings["AppVersion"]);
            _server = ConfigurationManager.AppSettings["UpdateServer"];
        }

        /// <summary>
        /// This method is async void and cannot be awaited, so callers learn the outcome only
        /// through EndLoad.
        /// </summary>
        public async void CheckNewVersion()
        {
            int serverVersion;
            try
            {
                serverVersion = await GetCurrentNumberFromServer();
            }
            catch (Exception e)
            {
                MessageBox.Show("Возникла ошибка при попытке проверить обновление: " + e.Message,
                    "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // A server value of 0, which an unreadable version file yields, never beats a positive
            // current version.
            if (serverVersion > _currentVersion)
            {
                if (MessageBox.Show("На сервере имеется обновление для этой программы. Загрузить и установить его?",
                        "Найдено обновление", MessageBoxButton.YesNo,
                        MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                    LoadNewVersion();
                else
                    EndLoad?.Invoke(this, 3);
            }
            else
                EndLoad?.Invoke(this, 0);
        }

        private void LoadNewVersion()
        {
            Task.Run(() =>
            {
                try
                {
                    var fileName = "master.zip";
                    var folder = "archive/";
                    // Changes the protocol for every later connection in the process, not only for
                    // this download; the version check does not set it.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    WebClient myWebClient = new WebClient();
                    var url = _server + folder + fileName;
                    // Saves master.zip from the "archive/" path under _server into the current
                    // working directory. _server must end with a slash, or the joined URL is
                    // wrong.
                    myWebClient.DownloadFile(url, fileName);

                    if (MessageBox.Show("Сейчас программа будет закрыта, чтобы продолжить процесс обновления. Потом она будет перезапущена автоматически." +
                                        "\nЛибо вы можете продолжить работу, тогда обновление устанoвится после закрытия программы." +
                                        " Продолжить автоматически?",
                            "Прeдупреждение", MessageBoxButton.YesNo,
                            MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        // This is raised on the thread-pool thread, so handlers that touch the UI
                        // must marshal back to the dispatcher.
                        EndLoad?.Invoke(this, 1);
                    }
                    else
                    {
                        EndLoad?.Invoke(this, 2);
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show("Возникла ошибка при попытке загрузить обновление: " + e.Message,
                        "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            });
        }

        private Task<int> GetCurrentNumberFromServer()
        {
            return Task.Run(() =>
            {
                var fileName = "version";
                var folder = "master/";
                WebClient wc = new WebClient();
                // Swaps the repository host for its raw-file host, then downloads master/version
                // into a local "version" file. An empty file makes the [0] index throw, and
                // CheckNewVersion's catch handles it.
                string rawServer = _server.Replace("github", "raw.githubusercontent");
                var url = rawServer + folder + fileName;
                wc.DownloadFile(url, fileName);
                if (!int.TryParse(File.ReadAllLines(fileName)[0], out int result))
                    return 0;

                return result;
            });
        }

        public event EventHandler<int> EndLoad;
    }
}
