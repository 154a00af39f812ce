namespace iolib
{
	using System;
	using System.Collections.Generic;
	using System.IO.Ports;

	/// <summary>
	/// Базовый интерфейс для плат собственного производства
	/// </summary>
	public interface ICyvotroDevice
	{
		#region Properties

		/// <summary>
		/// Устройство является медицинским
		/// </summary>
		bool IsMedical { get; }

		/// <summary>
		/// Описание устройства
		/// </summary>
		DeviceDescription Description { get; }

		/// <summary>
		/// Количество бит данных
		/// </summary>
		byte DataBits { get; }

		/// <summary>
		/// Стоп-бит
		/// </summary>
		StopBits StopBits { get; }

		/// <summary>
		/// Четность
		/// </summary>
		Parity Parity { get; }
		#endregion

		#region Methods

		/// <summary>
		/// Открывает порт и проверяет соединение, что-бы убедиться что подключено именно то, что нужно
		/// </summary>
		void Open();

		/// <summary>
		/// Подключено ли правильное устройство
		/// </summary>
		bool IsConnected();

		/// <summary>
		/// Закрывает COM-порт
		/// </summary>
		void Close();

		/// <summary>
		/// Записать буфер в COM-порт
		/// </summary>
		void Write(byte[] buffer);

		/// <summary>
		/// Задать ключ AES
		/// </summary>
		byte SetAesKey(byte[] key, byte[] defaultSalt, byte[] salt);

		/// <summary>
		/// Получить версию платы
		/// </summary>
		string GetVersion();

		/// <summary>
		/// Получить серийный номер платы в hex
		/// </summary>
		string GetSerial();

		/// <summary>
		/// Получить серийный номер платы
		/// </summary>
		byte[] GetSerialBytes();

		/// <summary>
		/// Получить состояние платы
		/// </summary>
		DeviceStatus GetStatus();

		/// <summary>
		/// Получить версию протокола обмена с платой
		/// </summary>
		Version GetProtocolVersion();

		/// <summary>
		/// Получить информацию о том, очищена ли память
		/// </summary>
		bool MemoryClean();

		/// <summary>
		/// Инициализация устройства - привязка и первый запуск таймера активации
		/// </summary>
		bool InitCodes(string serial, string[] activationCodes, string unblockCode);

		/// <summary>
		/// Перезапуск платы
		/// </summary>
		bool Restart();

		/// <summary>
		/// Востребовать время с платы
		/// </summary>
		DateTime GetSystemTime();

		/// <summary>
		/// Установить время на плате
		/// </summary>
		bool SetSystemTime(DateTime time);

		/// <summary>
		/// Получить информацию об активации
		/// </summary>
		IEnumerable<ActivationInfo> GetActivationInfo();

		/// <summary>
		/// Включить прибор на указанный в ключе (SN) срок действия
		/// </summary>
		bool Activate(string activationCode);

		/// <summary>
		/// Блокировка использования прибора
		/// </summary>
		bool Block(bool block, string unblockCode);

		/// <summary>
		/// Включить режим ультразвука
		/// </summary>
		void InitMivolor();

		/// <summary>
		/// Выключить режим ультразвука
		/// </summary>
		void FinishMivolor();

		/// <summary>
		/// Прогнать код тестового сигнала
		/// </summary>
		byte WriteMeasureCommand();

		/// <summary>
		/// Установить режим ультразвука
		/// </summary>
		/// <param name="start"> Включить или выключить режим</param>
		/// <param name="freq"> Частота</param>
		/// <param name="cycle"> Скважность</param>
		void ToggleUltraSoundWork(bool start, int freq, short cycle);

		/// <summary>
		/// Очистить буфера платы
		/// </summary>
		void ResetBuffers();

		/// <summary>
		/// Старт ГКУ
		/// </summary>
		/// <param name="freqType"> Тип развертки ГКУ </param>
		/// <param name="freqStart"> Начальная частота ГКУ </param>
		/// <param name="freqEnd"> Конечная частота ГКУ </param>
		/// <param name="time"> Время развертки ГКУ </param>
		void FreqStart(byte freqType, int freqStart, int freqEnd, int time);

		/// <summary>
		/// Стоп ГКУ
		/// </summary>
		void FreqStop();

		/// <summary>
		/// Устанока параметров задачи Плазмы
		/// </summary>
		/// <param name='freqStart'>
		/// Начальная частота развертки
		/// </param>
		/// <param name='freqEnd'>
		/// Конечная частота развертки
		/// </param>
		/// <param name='time'>
		/// Время развертки
		/// </param>
		/// <param name='distance'>
		/// Расстояние
		/// </param>
		/// <param name='name'>
		/// Имя задачи Плазмы
		/// </param>
		void SetPlazmaTask(int freqStart, int freqEnd, short time, byte distance, string name);

		/// <summary>
		/// Очистить список задач Плазмы
		/// </summary>
		void ClearPlazmaTaskList();

		/// <summary>
		/// Запуск или остановка Плазмы
		/// </summary>
		/// <param name='start'>
		/// Start - Пуск/Стоп.
		/// </param>
		void TogglePlazmaWork(bool start);

		/// <summary>
		/// Show the bio inductor form.
		/// </summary>
		void ShowBioInductorForm();

		/// <summary>
		/// Калибровка прибора при помощи блока калибровки
		/// </summary>
		bool Calibrate();
		#endregion
	}
}
