namespace iolib
{
	using System.Collections.Generic;

	/// <summary>
	/// Действия с отладочной платой УЗ
	/// </summary>
	public interface IUltrasoundDebugDevice
	{
		#region Methods

		/// <summary>
		/// Инициализирует плату УЗ
		/// </summary>
		void Open();

		/// <summary>
		/// Проверяет подключение платы УЗ
		/// </summary>
		bool IsConnected();

		/// <summary>
		/// Закрыет плату УЗ
		/// </summary>
		void Close();

		/// <summary>
		/// Получает версию платы УЗ
		/// </summary>
		string GetVersion();

		/// <summary>
		/// Получает серийный номер платы УЗ как строку в шестнадцатиричной системе
		/// </summary>
		string GetSerial();

		/// <summary>
		/// Получает серийный номер платы УЗ в виде байт-массива
		/// </summary>
		byte[] GetSerialBytes();

		/// <summary>
		/// Получает состояние платы УЗ
		/// </summary>
		DeviceStatusSensorsBoard GetStatus();

		/// <summary>
		/// Получает блок данных отпечатка с платы УЗ
		/// </summary>
		/// <param name="blockIndex">
		/// Индекс блока
		/// </param>
		byte[] GetFingerprintImage(int blockIndex);

		/// <summary>
		/// Тестовая функция работы со спектрометром
		/// </summary>
		/// <param name="isStart">Включить или выключить спектрометр</param>
		/// <param name="ledList">Список активных каналов</param>
		/// <param name="ledPower">Мощность излучения</param>
		/// <param name="sampleRate">Частота дискретизации</param>
		/// <param name="sampleAverage">Усредняемое кол-во подборок</param>
		/// <param name="pulseWidth">Длительность импульса</param>
		/// <param name="adcRange">Полный диапазон напряжения АЦП</param>
		/// <param name="bufferSeconds">Длительность измерений, запись в буфер</param>
		void ToggleSpectrometr(bool isStart, byte ledList = 0x3E, byte ledPower = 60, short sampleRate = 50, byte sampleAverage = 4, short pulseWidth = 411, short adcRange = 0x1000, byte bufferSeconds = 10);

		/// <summary>
		/// Тестовая функция работы со спектрометром, получить данные из буффера
		/// </summary>
		IEnumerable<SpectrometrResult> GetSpectrometrData();

		/// <summary>
		/// Получить данные пульса и оксиметрии
		/// </summary>
		byte GetPulseAndOxy(bool isPulse, bool isOxy);

		/// <summary>
		/// Управление генератором ГКУ
		/// </summary>
		void ToggleFreq(bool isStart, int freq, byte cycle);

		/// <summary>
		/// Настройка уровней сигнала фототранзистора
		/// </summary>
		/// <param name="background">Уровень фонового сигнала</param>
		/// <param name="measure">Минимальный уровень полезного сигнала от пациента</param>
		/// <param name="power">Уровень сигнала фототранзистора</param>
		void SetupPulse(byte background, byte measure, byte power);

		/// <summary>
		/// Включить или выключить снятие отпечатка
		/// </summary>
		void ToggleFingerprint(bool isStart);

		/// <summary>
		/// Получить температуру от платы УЗ
		/// </summary>
		float ToggleTemperature(bool isStart);

		/// <summary>
		/// Получить влажность от платы УЗ
		/// </summary>
		float ToggleHumidity(bool isStart);

		/// <summary>
		/// Инициализация платы
		/// </summary>
		void Init(bool isStart);

		/// <summary>
		/// Включить прибор на указанный в ключе (SN) срок действия
		/// </summary>
		bool Activate(string activationCode);

		/// <summary>
		/// Запустить снятие и обработку ЭКГ
		/// </summary>
		void RunEcg(short ecgFreq);

		/// <summary>
		/// Остановить снятие и обработку ЭКГ
		/// </summary>
		void StopEcg();

		/// <summary>
		/// Запустить снятие и обработку СГР
		/// </summary>
		void RunSgr(short ecgFreq);

		/// <summary>
		/// Остановить снятие и обработку СГР
		/// </summary>
		UltrasoundMinMaxResult StopSgr();

		/// <summary>
		/// Получить последние данные ЭКГ, накопленные с момента запуска RunEcg
		/// </summary>
		short[] GetRawEcg();
		#endregion
	}
}
