using System;
using System.IO.Ports;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows;
using System.Linq;
using System.Text;

namespace iolib.DeviceImplementations
{
    /// <summary>
    /// Driver for the text-protocol device: commands are ASCII lines starting with '$' and ended by
    /// CR LF, and replies start with '#'. Behaviour branches on the protocol version, which is read
    /// once and cached.
    /// </summary>
    class v10_TextDevice : ICyvotroDevice
    {
        #region Команды устройства

        /// <summary> Байт запуска команды </summary>
        private const byte CMD_SYMBOL = (byte)'$';
        /// <summary> Байт ответа устройства </summary>
        private const byte RESP_SYMBOL = (byte)'#';

        /// <summary> Чтение серийного номера </summary>
        private const string CMD_SRN = "$SRN\r\n";
        /// <summary> Чтение версии протокола </summary>
        private const string CMD_PROTO = "$PROTO\r\n";
        /// <summary> Чтение версии прошивки </summary>
        private const string CMD_VERSION = "$VERSION:\r\n";
        /// <summary> Чтение состояния устройства </summary>
        private const string CMD_STATUS = "$STATUS:\r\n";
        /// <summary> Чтение состояния устройства </summary>
        private const string CMD_STATUS_1_1 = "$STATUS:\r\n";
        /// <summary> Активация устройства </summary>
        private const string CMD_ACTIVATION = "$ACTIVATE:";
        /// <summary> Продление активации устройства </summary>
        private const string CMD_ACTIVATIONPROLONG = "$ACT:";
        /// <summary> Провера даты активации </summary>
        private const string CMD_ACTIVEINFORM = "$ACTIVINFORM:\r\n";
        /// <summary> Блокировка </summary>
        private const string CMD_LOCK = "$LOCK:\r\n";
        /// <summary> Разблокировка </summary>
        private const string CMD_UNLOCK = "$UNLOCK:{0}\r\n";
        /// <summary> Очистка памяти </summary>
        private const string CMD_MEMORY_CLEAN = "$EEPROM_CLEAN\r\n";
        /// <summary> Инициализация устройства </summary>
        private const string CMD_INIT_DATA = "$INIT_DATA:";
        /// <summary> Рестарт </summary>
        private const string CMD_RESTART = "$RS\r\n";
        /// <summary> Изменение амплитуды </summary>
        private const string CMD_FREQ_1_0 = "$FREQ:";
        /// <summary> Изменение амплитуды v1.1 </summary>
        private const string CMD_FREQ_1_1 = "$FREQ:";
        /// <summary> Запрос состояния ЧР </summary>
        private const string CMD_FRSTATUS = "$FR_STATUS\r\n";
        /// <summary> Инициализация Урмиум v10 </summary>
        private const string CMD_INITURMIUM = "$NLSURMIUM:\r\n";





        /// <summary> Ошибка </summary>
        private const string RESP_ERROR = "#ERROR:";
        /// <summary> Чтение серийного номера </summary>
        private const string RESP_SRN = "#SRN:(.*)\r\n";
        /// <summary> Чтение версии протокола </summary>
        private const string RESP_PROTO = @"#PROTO:([0-9\.]+)" + "\r\n";
        /// <summary> Чтение версии прошивки </summary>
        /// <remarks> https://regex101.com/r/mC7dR3/2 </remarks>
        private const string RESP_VERSION = @"([\w\s]+)_(\d+)\.(\d+)_(\s*\d+\.\d+\.\d+)";
        /// <summary> Чтение состояния устройства </summary>
        /// <remarks> https://regex101.com/r/eH8hH7/1 </remarks>
        private const string RESP_STATUS = @"^(#STATUS:){0,1}(\d);(\d)";
        /// <summary> Чтение состояния устройства </summary>
        /// <remarks> "1;0" </remarks>
        private const string RESP_STATUS_1_1 = @"^{0,1}(\d);(\d)";
        /// <summary> Активация устройства </summary>
        /// <remarks> https://regex101.com/r/pA6uH1/1 </remarks>
        private const string RESP_ACTIVATION = "ACTIVATE";
        /// <summary> Чтение даты активации </summary>
        /// <remarks> https://regex101.com/r/vB0sS3/1 </remarks>
        private const string RESP_ACTIVEINFORM = "#INFORM:([\\s\\.0-9;]*)[\r\n#]{0,2}";
        /// <summary> Блокировка </summary>
        private const string RESP_LOCK = "#LOCKED";
        /// <summary> Разблокировка </summary>
        private const string RESP_UNLOCK = "#UNLOCKED";
        /// <summary> Изменение параметров </summary>
        /// <remarks> https://regex101.com/r/hA5pQ2/1 </remarks>
        private const string RESP_FREQ_1_0 = @"#FREQ:(\d+)\s*(\d+)\s*(\d+)";
        /// <summary> Изменение параметров </summary>
        /// <remarks> https://regex101.com/r/hA5pQ2/4 </remarks>
        private const string RESP_FREQ_1_1 = @"#FREQ:(\d+)\s*(\d+)\s*(\d+)\s*(\d+)";
        /// <summary> Изменение параметров </summary>
        /// <remarks> https://regex101.com/r/hA5pQ2/3 </remarks>
        private const string RESP_FREQ_END = "#FREQEND";
        /// <summary> Изменение параметров </summary>
        /// <remarks> https://regex101.com/r/hA5pQ2/2 </remarks>
        private const string RESP_FREQ_CANCEL = "#FREQCANCEL";
        /// <summary> Состояние ЧР </summary>
        private const string RESP_FRSTATUS = @"#FR_STATUS:(\d);(\d)";
        /// <summary> Инициализация уриума </summary>
        private const string RESP_INITURMIUM = "#NLSURMIUM:\r\n";





        #endregion

        #region Конструктор и поля

        public bool IsMedical { get; protected set; }



        /// <summary> Описание устройства </summary>
        public DeviceDescription Description { get; protected set; }

        /// <summary>
        /// Порт устройства
        /// </summary>
        private SerialPort PortHandle { get; set; }

        /// <summary>
        /// Объект синхронизации для операций чтения
        /// </summary>
        private object ReadLock { get; set; }

        /// <summary> Блокировка потока записи </summary>
        private object WriteLock { get; set; }

        /// <summary>
        /// Таймаут чтения
        /// </summary>
        public int ReadTimeout { get; protected set; }
        /// <summary>
        /// Таймаут записи
        /// </summary>
        public int WriteTimeout { get; protected set; }
        /// <summary>
        /// Скорость порта
        /// </summary>
        public int BaudRate { get; protected set; }
        /// <summary>
        /// Кол-во бит данных порта
        /// </summary>
        public byte DataBits { get; protected set; }
        /// <summary>
        /// Кол-во стоп-бит порта
        /// </summary>
        public StopBits StopBits { get; protected set; }
        /// <summary>
        /// Четность порта
        /// </summary>
        public Parity Parity { get; protected set; }
        /// <summary>
        /// Запущена ли на данный момент ЧР
        /// </summary>
        private bool IsFreqRunningFlag { get; set; }
        /// <summary> Версия протокола устройства</summary>
        private Version ProtocolVersion { get; set; }


        /// <summary>
        /// The port is created here but stays closed until Open, and its settings are applied only
        /// in Open.
        /// </summary>
        public v10_TextDevice(DeviceDescription deviceDesc)
        {
            Description = deviceDesc;

            PortHandle = new SerialPort();

            ReadLock = new object();
            WriteLock = new object();

            IsFreqRunningFlag = false;
        }

        /// <summary>
        /// Drops whatever sits in the driver buffers in both directions. It does nothing when the
        /// port is missing or closed, so it can be called at any time.
        /// </summary>
        public void ResetBuffers()
        {
            if (PortHandle == null) { return; }
            if (!PortHandle.IsOpen) { return; }
            PortHandle.DiscardInBuffer();
            PortHandle.DiscardOutBuffer();
        }


        /// <summary>
        /// Fixed line settings for this device: 9600 baud, 8 data bits, odd parity, two stop bits,
        /// 10 s timeouts. Open copies these values onto the port.
        /// </summary>
        protected void SetPortConfig()
        {
            IsMedical = false;

            ReadTimeout = 10000;
            WriteTimeout = 10000;
            DataBits = 8;
            StopBits = StopBits.Two;
            Parity = Parity.Odd;
            BaudRate = 9600;
        }

        #endregion

        #region Операции с устройством

        /// <summary>
        /// Открытие подключения к устройству
        /// </summary>
        public void Open()
        {
            // This must run before the values are copied onto the port, because the properties
            // read below are only set by it.
            SetPortConfig();

            PortHandle.BaudRate = BaudRate;
            PortHandle.PortName = Description.PortName;
            PortHandle.ReadTimeout = ReadTimeout;
            PortHandle.WriteTimeout = WriteTimeout;
            PortHandle.DataBits = DataBits;
            PortHandle.StopBits = StopBits;
            PortHandle.Parity = Parity;

            // A failed open is only shown to the user and not rethrown, so callers learn the
            // result from IsConnected.
            try
            {
                PortHandle.Open();
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message);
            }
        }

        // Kept apart so Open() itself does not need WPF, which Mono lacks.
        static void ShowMessage(string text)
        {
            MessageBox.Show(text);
        }
        public bool IsConnected()
        {
            return PortHandle.IsOpen;
        }

        /// <summary>
        /// Ключ Aes не поддерживается этим устройством
        /// </summary>
        /// <param name="key">Секретный ключ</param>
        /// <param name="defaultSalt">Дефолтная соль</param>
        /// <param name="salt">Соль устройства</param>
        public byte SetAesKey(byte[] key, byte[] defaultSalt, byte[] salt)
        {
            // Returns 0 without touching the port, so the caller always receives the same result
            // from this device.
            return 0;
        }
        

        /// <summary>
        /// Закрытие подключения к устройству
        /// </summary> 
        public void Close()
        {
            if (PortHandle == null) { return; }
            if (!PortHandle.IsOpen) { return; }
            PortHandle.Close();
        }

        /// <summary> Чтение серийного номера устройства </summary>
        /// <returns>Серийный номер устройства</returns>
        public string GetSerial()
        {
            // ProcessCommand already retries once, so an empty string means two requests got no
            // matching reply.
            var match = ProcessCommand(CMD_SRN, RESP_SRN);
            if (match.Success)
            {
                return match.Groups[1].Value;
            }
            return string.Empty;
        }

        /// <summary> Чтение серийного номера устройства </summary>
        /// <returns>Серийный номер устройства</returns>
        public byte[] GetSerialBytes()
        {
            return Encoding.ASCII.GetBytes(GetSerial());
        }


        /// <summary> Чтение версии прошивки </summary>
        /// <returns></returns>
        public string GetVersion()
        {
            // Only protocol 1.4 and newer is asked for the firmware version, and every older
            // device reports "UNKNOWN". Reading the protocol version may itself cost a round trip
            // on the first call.
            if (GetProtocolVersion() >= new Version(1, 4))
            {
                var match = ProcessCommand(CMD_VERSION, RESP_VERSION);
                // Returns the whole match, for example "Name_1_2_ 3.4.5", not a single group.
                if (match.Success) { return match.Groups[0].Captures[0].Value; }
            }
            
            return "UNKNOWN";
        }

        /// <summary> Опрос состояния устройства </summary>
        public DeviceStatus GetStatus()
        {
            //Предопределяем весь массив нулями
            DeviceStatus status = new DeviceStatus(new byte[2]);
            status.IsFreqRunning = IsFreqRunningFlag;
            status.IsFreqConnected = true;
            status.IsFreqShortCircuit = false;

            var protoVer = GetProtocolVersion();
            // On protocol 1.1 a running frequency run blocks every command except stop, so this
            // only waits for one line. If that line holds FREQEND or FREQCANCEL, ReadLine clears
            // the running flag.
            if (protoVer == new Version(1,1) && IsFreqRunningFlag)
            {
                //В этой версии ничего кроме ЧР делать нельзя, кроме остановки ЧР
                byte[] buffer;
                ReadLine(out buffer, TimeSpan.FromMilliseconds(ReadTimeout));
                return status;
            }


            // If the request fails, IsActive and IsBlocked keep the zero defaults from the
            // two-byte array.
            var match = ProcessCommand(CMD_STATUS, RESP_STATUS);
            if (match.Success)
            {
                //"#STATUS:1;0"
                //"#STATUS:1;1"
                //"#STATUS:0;0"
                status.IsActive = match.Groups[2].Value == "1" ? true : false;
                status.IsBlocked = match.Groups[3].Value == "1" ? true : false;
            }

            //Получение состояния частоты резонатора с версии 1.3
            if (protoVer > new Version(1,2))
            {
                match = ProcessCommand(CMD_FRSTATUS, RESP_FRSTATUS);
                if (match.Success)
                {
                    status.IsFreqConnected = match.Groups[1].Value == "1" ? true : false;
                    status.IsFreqShortCircuit = match.Groups[2].Value == "1" ? true : false;
                }
            }
            
            return status;
        }

        /// <summary> Чтение версии протокола </summary>
        /// <returns> Версия протокола или версия 1.0, если устройство не отвечает </returns>
        public Version GetProtocolVersion()
        {
            // The version is read from the device only once per instance, and every later call
            // returns the cached value.
            if (ProtocolVersion != null) { return ProtocolVersion; }


            var match = ProcessCommand(CMD_PROTO, RESP_PROTO);
            if (match.Success)
            {
                ProtocolVersion = new Version(match.Groups[1].Value);
            }
            else
            {
                // No valid reply is taken as protocol 1.0, and that value is cached too, so a
                // device that was silent once is treated as 1.0 until a new instance is made.
                ProtocolVersion = new Version(1, 0);
            }
            return ProtocolVersion;
        }



        /// <summary> Очистить содержимое памяти (сбрасывает пин-код) </summary>
        /// <returns></returns>
        public bool MemoryClean()
        {
            // The reply is read only to take it off the line. The result is always true, whatever
            // the device answered.
            Write(Encoding.ASCII.GetBytes(CMD_MEMORY_CLEAN));
            byte[] buffer;
            ReadLine(out buffer, TimeSpan.FromMilliseconds(ReadTimeout));
            return true;
        }


        /// <summary> Инициализация устройства </summary>
        /// <param name="serial"> Серийный номер </param>
        /// <param name="activationCodes"> Массив из кодов активации </param>
        /// <param name="unblockCode"> Код разблокировки </param>
        /// <returns>True если инициализация выполнена успешно, false если произошла ошибка</returns>
        public bool InitCodes(string serial, string[] activationCodes, string unblockCode)
        {
            // Example: serial "A1", codes {"C1","C2"} and unblock "U" give "$INIT_DATA: A1 C1 C2
            // U\r\n". Trim removes the trailing space when no unblock code is given.
            var cmd = CMD_INIT_DATA + " " + serial + " ";
            foreach (var code in activationCodes)
            {
                cmd += code + " ";
            }

            if (!string.IsNullOrEmpty(unblockCode))
            {
                cmd += unblockCode;
            }

            cmd = cmd.Trim();
            cmd += "\r\n";
            Write(Encoding.ASCII.GetBytes(cmd));
            byte[] buffer;
            ReadLine(out buffer, TimeSpan.FromMilliseconds(ReadTimeout));
            // The reply is not checked, so true only means the command was written.
            return true;
        }

        /// <summary> Рестарт устройства </summary>
        /// <returns></returns>
        public bool Restart()
        {
            // The reply line is consumed but not checked.
            Write(Encoding.ASCII.GetBytes(CMD_RESTART));
            byte[] buffer;
            ReadLine(out buffer, TimeSpan.FromMilliseconds(ReadTimeout));
            return true;
        }

        /// <summary> Активация устройства </summary>
        /// <param name="activationCode"> Код активации </param>
        /// <returns>True если активация прошла успешно, false если произошла ошибка</returns>
        public bool Activate(string activationCode)
        {
            // The command format depends on the protocol version and on whether the device already
            // holds activation records. A version outside 1.0 to 1.5 leaves the command empty, and
            // the method returns false without writing.
            bool result = false;
            var protoVer = GetProtocolVersion();

            
            var activationInfo = GetActivationInfo();
            string command = string.Empty;



            // On 1.0 and 1.1 GetActivationInfo always returns an empty list, so those versions
            // always take this first-activation branch.
            if (activationInfo.Count() == 0)//Если устройство девайс не активирован у него нет информации об активации
            {
                if (protoVer == new Version(1, 0))
                {
                    command = activationCode + "\r\n";
                }

                if (protoVer == new Version(1, 1))
                {
                    command = CMD_ACTIVATION + activationCode + "\r\n";
                }

                if (protoVer == new Version(1, 2))
                {
                    // Versions 1.2 to 1.4 send the local time as "dd.MM.yyyy HH.mm" on its own
                    // line before the code.
                    command = CMD_ACTIVATION + DateTime.Now.ToString("dd.MM.yyyy HH.mm") + "\r\n" + activationCode + "\r\n";
                }
                if (protoVer == new Version(1, 3))
                {
                    command = CMD_ACTIVATION + DateTime.Now.ToString("dd.MM.yyyy HH.mm") + "\r\n" + activationCode + "\r\n";
                }
                if (protoVer == new Version(1, 4))
                {
                    command = CMD_ACTIVATION + DateTime.Now.ToString("dd.MM.yyyy HH.mm") + "\r\n" + activationCode + "\r\n";
                }

                if (protoVer == new Version(1, 5)) //v19
                {
                    command = CMD_ACTIVATION + activationCode + "\r\n";
                }
            }
            else //Если девайс был активирован, у него есть информация об свойей активации
            {
                if (protoVer == new Version(1, 2))
                {
                    command = CMD_ACTIVATIONPROLONG + activationCode + "\r\n";
                }

                if (protoVer == new Version(1, 3))
                {
                    command = CMD_ACTIVATIONPROLONG + activationCode + "\r\n";
                }

                if (protoVer == new Version(1, 4))
                {
                    command = CMD_ACTIVATIONPROLONG + activationCode + "\r\n";
                }

                if (protoVer == new Version(1, 5)) //v19
                {
                    command = CMD_ACTIVATIONPROLONG + activationCode + "\r\n";
                }
            }

            if(string.IsNullOrEmpty(command))
            {
                return false;
            }

            // A read or write failure leaves the result false and does not stop the restart below.
            try
            {
                Write(Encoding.ASCII.GetBytes(command));
                byte[] buffer;
                ReadLine(out buffer, TimeSpan.FromMilliseconds(ReadTimeout));

                // Если устройство уже активировано, неверный код активации
                // но в любом случае это нужно показать пользователям на экране
                if (Encoding.ASCII.GetString(buffer).Contains(RESP_ACTIVATION))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch
            {

            }
            
            // The device is restarted after every attempt, whether or not it succeeded.
            Restart();

            return result;
        }

        /// <summary>
        /// Protocols 1.0 and 1.1 have no activation query and always return an empty set. Later
        /// versions parse a ';'-separated list of records from the "#INFORM:" reply.
        /// </summary>
        public IEnumerable<ActivationInfo> GetActivationInfo()
        {
            var protoVer = GetProtocolVersion();
            if (protoVer == new Version(1, 0))
            {
                //В этой версии устройство не умеет возвращать информацию об активации
                return new ActivationInfo[0];
            }

            if (protoVer == new Version(1, 1))
            {
                //В этой версии устройство не умеет возвращать информацию об активации
                return new ActivationInfo[0];
            }

            Write(Encoding.ASCII.GetBytes(CMD_ACTIVEINFORM));
            byte[] buffer;
            ReadLine(out buffer, TimeSpan.FromMilliseconds(ReadTimeout));
            var ret = Encoding.ASCII.GetString(buffer);
            var res = new List<ActivationInfo>();
            // A missing match or an empty list yields an empty result, never null.
            var match = Regex.Match(ret, RESP_ACTIVEINFORM);
            if (!match.Success)
            {
                return res.ToArray();

            }
            if (string.IsNullOrEmpty(match.Groups[1].Value))
            {
                return res.ToArray();
            }
            var infos = match.Groups[1].Value;
            var activateInfoArr = match.Groups[1].Value.Split(';');
            foreach (var s in activateInfoArr)
            {
                //Example date data: "1412.02.2020 09.45"
                var m = Regex.Match(s, @"(\d{2})(\d{2})\.(\d{2})\.(\d{4})" + "\\s" + @"(\d{2})\.(\d{2})");
                try
                {
                    res.Add(new ActivationInfo()
                    {
                        Index = int.Parse(m.Groups[1].Value),
                        Date = new DateTime(int.Parse(m.Groups[4].Value), int.Parse(m.Groups[3].Value), int.Parse(m.Groups[2].Value), int.Parse(m.Groups[5].Value), int.Parse(m.Groups[6].Value), 0)
                    });
                }
                catch
                {
                    //Всякая фигня
                }
            }
            return res.ToArray();
        }



        /// <summary> Блокировка и разблокировка устройства </summary>
        /// <param name="block"> true - заблокировать устройство, false - разблокировать устройство </param>
        /// <param name="unblockCode"> Код разблокировки </param>
        /// <returns>True если блокировка прошла успешно, false если произошла ошибка</returns>
        public bool Block(bool block, string unblockCode)
        {
            // Locking needs protocol 1.3 or newer, and unlocking needs 1.2 or newer. Older devices
            // throw InvalidOperationException.
            var protoVer = GetProtocolVersion();

            if (block)//Блокировка
            {
                if (protoVer < new Version(1, 3))
                {
                    //Пытаемся заблокировать устройство с версией протокола ниже поддерживаемой
                    throw new InvalidOperationException();
                }
                Write(Encoding.ASCII.GetBytes(CMD_LOCK));
                byte[] buffer;
                ReadLine(out buffer, TimeSpan.FromMilliseconds(ReadTimeout));
                return Encoding.ASCII.GetString(buffer).Contains(RESP_LOCK);
            }
            else//Разблокировка
            {
                if (protoVer < new Version(1, 2))
                {
                    //Пытаемся разблокировать устройство с версией протокола ниже поддерживаемой
                    throw new InvalidOperationException();
                }
                // The unblock code is inserted as is, without any check of length or content.
                Write(Encoding.ASCII.GetBytes(string.Format(CMD_UNLOCK, unblockCode)));
                byte[] buffer;
                ReadLine(out buffer, TimeSpan.FromMilliseconds(ReadTimeout));
                return Encoding.ASCII.GetString(buffer).Contains(RESP_UNLOCK);
            }
        }

        /// <summary>
        /// Отправляет команду и ждет ответа двумя попытками. Пытается распарсить ответ по регулярным выражениям, если успешно - возвращает результат, если нет - возвращает пустой объект.
        /// </summary>
        /// <param name="command">Ассоциативная команда</param>
        /// <param name="response">Регулярное выражение для распарсивания ответа</param>
        /// <returns>Регулярное совпадения с ответом</returns>
        public Match ProcessCommand(string command, string response)
        {
            Match res = null;
            for (int i = 0; i <= 1; i++)
            {
                var buffer = Encoding.ASCII.GetBytes(command);
                Write(buffer);
                byte[] resp;
                ReadLine(out resp, TimeSpan.FromMilliseconds(this.ReadTimeout));
                res = Regex.Match(Encoding.ASCII.GetString(resp), response);
                if (res.Success)
                {
                    return res;
                }
            }
            return res;
        }

        #endregion

        #region Вспомогательные функции работы с интерфейсом

        /// <summary>
        /// Bytes are written one at a time under the write lock.
        /// </summary>
        public void Write(byte[] buffer)
        {
            lock (WriteLock)
            {
                foreach (var b in buffer)
                {
                    PortHandle.Write(new byte[] { b }, 0, 1);
                }
            }
        }

        private int Read(byte[] buffer, int numBytesToRead)
        {
            lock (ReadLock)
            {
                return PortHandle.Read(buffer, 0, numBytesToRead);
            }
        }

        /// <summary>
        /// Collects bytes until both a CR and an LF have been seen anywhere in the data read so
        /// far, not necessarily as a pair. A zero timeout waits forever.
        /// </summary>
        private void ReadLine(out byte[] buffer, TimeSpan maxTimeout)
        {
            DateTime readStart = DateTime.Now;

            buffer = new byte[0];
            bool isStartRead = false;
            bool isEndRead = false;
            while (!(isStartRead && isEndRead))
            {
                if (maxTimeout.TotalMilliseconds != 0)
                {
                    // When the time runs out, the method returns with whatever was read so far,
                    // possibly nothing, and does not throw. Callers then see a reply that does not
                    // match.
                    if ((DateTime.Now - readStart).TotalMilliseconds > maxTimeout.TotalMilliseconds)
                    {
                        return;
                    }
                }

                // This polls whatever is buffered, often zero bytes, in a busy loop with no delay.
                var readData = new byte[PortHandle.BytesToRead];
                var numBytesRead = Read(readData, readData.Length);

                if (numBytesRead != readData.Length)
                {
                    throw new IOException();
                }

                for (int i = 0; i < numBytesRead; i++)
                {
                    if (!isStartRead) { isStartRead = readData[i] == 13; }
                    if (!isEndRead) { isEndRead = readData[i] == 10; }
                }

                int offset = buffer.Length;
                Array.Resize<byte>(ref buffer, buffer.Length + readData.Length);
                readData.CopyTo(buffer, offset);
            }

            var returnStr = Encoding.ASCII.GetString(buffer);

            // Every read is checked for the end or cancel marker, so the running flag can be
            // cleared by any command's read, not only by a status poll.
            if (returnStr.Contains(RESP_FREQ_END) || returnStr.Contains(RESP_FREQ_CANCEL))
            {
                IsFreqRunningFlag = false;
            }
        }

        #endregion

        /// <summary> Запуск ЧР </summary>
        /// <param name="freqType"> Тип ЧР (с версии протокола 1.1) </param>
        /// <param name="freqStart"> Начальная частота (Гц) </param>
        /// <param name="freqEnd"> Конечная частота (Гц) </param>
        /// <param name="time"> Время инфлюенции (нс) </param>
        public void FreqStart(byte freqType, int freqStart, int freqEnd, int time)
        {
            var protoVer = GetProtocolVersion();
            // Fixed-width fields, for example 1000, 2000, 30 give "$FREQ:001000 002000 0030".
            // Newer than 1.0 puts the type first: "$FREQ:1 001000 002000 0030".
            var cmd = CMD_FREQ_1_0 + freqStart.ToString("D6") + " " + freqEnd.ToString("D6") + " " + time.ToString("D4") + "\r\n";

            if (protoVer > new Version(1, 0))
            {
                cmd = CMD_FREQ_1_1 + freqType + " " + freqStart.ToString("D6") + " " + freqEnd.ToString("D6") + " " + time.ToString("D4") + "\r\n";
            }



            Write(Encoding.ASCII.GetBytes(cmd));
            byte[] buffer;
            ReadLine(out buffer, TimeSpan.FromMilliseconds(ReadTimeout));
            var response = Encoding.ASCII.GetString(buffer);

            Regex regVersion1_0 = new Regex(RESP_FREQ_1_0);
            Regex regVersion1_1 = new Regex(RESP_FREQ_1_1);
            Match match1_0 = regVersion1_0.Match(response);
            Match match1_1 = regVersion1_1.Match(response);
            // Either reply pattern sets the running flag. The 1.0 pattern also matches a 1.1
            // reply.
            if (match1_0.Success || match1_1.Success)
            {
                IsFreqRunningFlag = true;
            }
        }

        public void FreqStop()
        {
            // Stopping is done by starting a run with all zeros. The flag is cleared afterwards
            // even if the device echoes a FREQ reply.
            FreqStart(0, 0, 0, 0);
            IsFreqRunningFlag = false;
        }

        public void InitMivolor()
        {
            // Devices below protocol 1.2 are skipped silently, and the reply is not checked.
            if (GetProtocolVersion() < new Version(1, 2))
            {
                return;
            }

            ProcessCommand(CMD_INITURMIUM, RESP_INITURMIUM);
        }

        public void FinishMivolor()
        {
            //Do nothing
        }

        public void SetPlazmaTask(int freqStart, int freqEnd, short time, byte distance, string name)
        {
            throw new InvalidOperationException();
        }

        public void ClearPlazmaTaskList()
        {
            throw new InvalidOperationException();
        }

        public void TogglePlazmaWork(bool start)
        {
            throw new InvalidOperationException();
        }

        public void ToggleUltraSoundWork(bool start, int freq, short cycle)
        {
            throw new InvalidOperationException();
        }

        // The text protocol has no clock, measuring or calibration commands.
        public DateTime GetSystemTime()
        {
            throw new NotSupportedException();
        }

        public bool SetSystemTime(DateTime time)
        {
            throw new NotSupportedException();
        }

        public byte WriteMeasureCommand()
        {
            throw new NotSupportedException();
        }

        public void ShowBioInductorForm()
        {
            throw new NotSupportedException();
        }

        public bool Calibrate()
        {
            throw new NotSupportedException();
        }
    }
}
