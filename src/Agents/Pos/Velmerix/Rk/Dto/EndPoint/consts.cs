namespace Agents.Pos.Velmerix.Rk.Dto.EndPoint 
{
	/// <summary>
	/// Константы
	/// </summary>
	public static class Consts 
	{
		/// <summary>
		///<para xml:lang = "ru">
		/// Входные данные в виде текста
		/// </para>
		/// </summary>
		public const ushort InputKindNone = 0;

		/// <summary>
		///<para xml:lang = "ru">
		/// Входные данные в виде пары ввод-вывод
		/// </para>
		/// </summary>
		public const ushort InputKindXml = 1;


		/// <summary>
		///<para xml:lang = "ru">
		/// Выходные данные в виде текста
		/// </para>
		/// </summary>
		public const ushort OutputKindBase = 0;

		/// <summary>
		///<para xml:lang = "ru">
		/// Выходные данные в виде пары ввод-вывод
		/// </para>
		/// </summary>
		public const ushort OutputKindXml = 1;

		/// <summary>
		///<para xml:lang = "ru">
		/// Выходные данные в формате csv
		/// </para>
		/// </summary>
		public const ushort OutputKindCsv = 2;

		/// <summary>
		///<para xml:lang = "ru">
		/// Выходные данные с заполненными данными о купоне
		/// </para>
		/// </summary>
		public const ushort OutputKindCouponContent = 3;

		/// <summary>
		///<para xml:lang = "ru">
		/// Выходные данные со списком купонов, привязанных к карте
		/// </para>
		/// </summary>
		public const ushort OutputKindCoupons = 4;


		/// <summary>
		///<para xml:lang = "ru">
		/// Константа о том, что результат выполнения операции удачный
		/// </para>
		/// </summary>
		public const int GetCardInfoExResultOk = 0;

		/// <summary>
		///<para xml:lang = "ru">
		/// Константа о том, что результат выполнения операции неудачный, 
		/// детальная информация содержится в блоке с описанием ошибки SolvonorException
		/// </para>
		/// </summary>
		public const int GetCardInfoExResultError = 1;


		/// <summary>
		///<para xml:lang = "ru">
		/// Константа о том, что результат выполнения операции удачный
		/// </para>
		/// </summary>
		public const int GetCardImageExResultOk = 0;

		/// <summary>
		///<para xml:lang = "ru">
		/// Константа о том, что результат выполнения операции неудачный, 
		/// детальная информация содержится в блоке с описанием ошибки SolvonorException
		/// </para>
		/// </summary>
		public const int GetCardImageExResultError = 1;


		/// <summary>
		///<para xml:lang = "ru">
		/// Константа о том, что результат выполнения операции удачный
		/// </para>
		/// </summary>
		public const int TransactionsExResultOk = 0;

		/// <summary>
		///<para xml:lang = "ru">
		/// Константа о том, что результат выполнения операции неудачный, 
		/// детальная информация содержится в блоке с описанием ошибки SolvonorException
		/// </para>
		/// </summary>
		public const int TransactionsExResultError = 1;


		/// <summary>
		///<para xml:lang = "ru">
		/// Константа о том, что результат выполнения операции удачный
		/// </para>
		/// </summary>
		public const int GetDiscountLevelInfoLResultOk = 0;

		/// <summary>
		///<para xml:lang = "ru">
		/// Константа о том, что результат выполнения операции неудачный, 
		/// детальная информация содержится в блоке с описанием ошибки SolvonorException
		/// </para>
		/// </summary>
		public const int GetDiscountLevelInfoLResultError = 1;


		/// <summary>
		///<para xml:lang = "ru">
		/// Константа о том, что результат выполнения операции удачный
		/// </para>
		/// </summary>
		public const int FindEMailResultOk = 0;

		/// <summary>
		///<para xml:lang = "ru">
		/// Константа о том, что результат выполнения операции неудачный, 
		/// детальная информация содержится в блоке с описанием ошибки SolvonorException
		/// </para>
		/// </summary>
		public const int FindEMailResultError = 1;
	}
}
