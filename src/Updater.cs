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
            _currentVersion = int.Parse(ConfigurationManager.AppSettings["AppVersion"]);
            _server = ConfigurationManager.AppSettings["UpdateServer"];
        }

        public async void CheckNewVersion()
        {
            int getVersion;
            try
            {
                getVersion = await GetCurrentNumberFromServer();
            }
            catch (Exception e)
            {
                MessageBox.Show("Возникла ошибка при попытке проверить обновление: " + e.Message,
                    "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (getVersion > _currentVersion)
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
                    var newVersion = "master.zip";
                    var masterVersion = "archive/";
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    WebClient myWebClient = new WebClient();
                    var url = _server + masterVersion + newVersion;
                    myWebClient.DownloadFile(url, newVersion);

                    if (MessageBox.Show("Сейчас программа будет закрыта, чтобы продолжить процесс обновления. Потом она будет перезапущена автоматически." +
                                        "\nЛибо вы можете продолжить работу, тогда обновление устанoвится после закрытия программы." +
                                        " Продолжить автоматически?",
                            "Прeдупреждение", MessageBoxButton.YesNo,
                            MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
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
                var newVersion = "version";
                var masterVersion = "master/";
                WebClient wc = new WebClient();
                string download = _server.Replace("github", "raw.githubusercontent");
                var url = download + masterVersion + newVersion;
                wc.DownloadFile(url, newVersion);
                if (!int.TryParse(File.ReadAllLines(newVersion)[0], out int result))
                    return 0;

                return result;
            });
        }

        public event EventHandler<int> EndLoad;
    }
}
