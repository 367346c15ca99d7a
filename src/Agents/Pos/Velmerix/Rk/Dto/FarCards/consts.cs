namespace Agents.Pos.Velmerix.Rk.Dto.FarCards 
{
	/// <summary>
	/// Константы
	/// </summary>
	public static class Consts 
	{
		/// <summary>
		///<para xml:lang = "ru">
		/// сервер не требует работы режима, этот вариант может использоваться в терминалах самообслуживания и т.п. 
		/// </para>
		/// </summary>
		public const int ChModeNotCheck = 0;

		/// <summary>
		///<para xml:lang = "ru">
		/// продажа 
		/// </para>
		/// </summary>
		public const int ChModeSale = 1;

		/// <summary>
		///<para xml:lang = "ru">
		/// Отмена продажи
		/// </para>
		/// </summary>
		public const int ChModeSaleRollback = 2;

		/// <summary>
		///<para xml:lang = "ru">
		/// возврат 
		/// </para>
		/// </summary>
		public const int ChModeReturn = 3;

		/// <summary>
		///<para xml:lang = "ru">
		/// Отмена возврата
		/// </para>
		/// </summary>
		public const int ChModeReturnRollback = 4;

		/// <summary>
		///<para xml:lang = "ru">
		/// редактирование заказа
		/// </para>
		/// </summary>
		public const int ChModeOrderEditing = 5;

		/// <summary>
		///<para xml:lang = "ru">
		/// печать пречека 
		/// </para>
		/// </summary>
		public const int ChModeOrderBill = 6;

		/// <summary>
		///<para xml:lang = "ru">
		/// пересчет заказа 
		/// </para>
		/// </summary>
		public const int ChModeOrderCalc = 7;

		/// <summary>
		///<para xml:lang = "ru">
		/// печать информации со скидочной карты
		/// </para>
		/// </summary>
		public const int ChModePrintCardInfo = 8;

		/// <summary>
		///<para xml:lang = "ru">
		/// инициализация чека дополнительными данными с карты
		/// </para>
		/// </summary>
		public const int ChModeInitEntranceCardInfo = 9;

		/// <summary>
		///<para xml:lang = "ru">
		/// Режим определения, что транзакция по внешней карте
		/// </para>
		/// </summary>
		public const int ChModeAfterTransaction = 10;

		/// <summary>
		///<para xml:lang = "ru">
		/// отправка сообщения на печать сервировочной ведомости
		/// </para>
		/// </summary>
		public const int ChModeServPrint = 11;

		/// <summary>
		///<para xml:lang = "ru">
		/// Режим отмены весового чека
		/// </para>
		/// </summary>
		public const int ChModeCancelBill = 12;

		/// <summary>
		///<para xml:lang = "ru">
		/// Режим определения, что будет печать чека
		/// </para>
		/// </summary>
		public const int ChModeBeforeReceipt = 13;

		/// <summary>
		///<para xml:lang = "ru">
		/// Режим определения, что чек продажи завершен
		/// </para>
		/// </summary>
		public const int ChModeAfterSaleReceipt = 14;

		/// <summary>
		///<para xml:lang = "ru">
		/// Режим определения, что чек возврата завершен
		/// </para>
		/// </summary>
		public const int ChModeAfterReturnReceipt = 15;

		/// <summary>
		///<para xml:lang = "ru">
		/// Код команды, которой указанный номер карты считывается как карта оператора, вход под его именем
		/// </para>
		/// </summary>
		public const long CmdCardNumberGetAuthUserCardCode = -111111111111111118;

		/// <summary>
		///<para xml:lang = "ru">
		/// Код команды, которой регистрация карты по номеру внешней карты
		/// </para>
		/// </summary>
		public const long CmdCardNumberUpdateOrderCardCode = -111111111111111119;

		/// <summary>
		///<para xml:lang = "ru">
		/// Код типа строки - блюдо, алкоголь
		/// </para>
		/// </summary>
		public const string LineTypeDish = "dish";

		/// <summary>
		///<para xml:lang = "ru">
		/// Код типа строки - модификатор
		/// </para>
		/// </summary>
		public const string LineTypeModify = "modify";

		/// <summary>
		///<para xml:lang = "ru">
		/// Код типа строки - комбо
		/// </para>
		/// </summary>
		public const string LineTypeCombo = "combo";

		/// <summary>
		///<para xml:lang = "ru">
		/// Код типа строки - билет
		/// </para>
		/// </summary>
		public const string LineTypeTicket = "ticket";

		/// <summary>
		///<para xml:lang = "ru">
		/// Код типа строки - строка-потребитель из накладной
		/// </para>
		/// </summary>
		public const string LineTypeExcluded = "excluded";
	}
}
