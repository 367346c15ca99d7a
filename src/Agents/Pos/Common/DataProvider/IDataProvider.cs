namespace Agents.Pos.Common.DataProvider
{
    using System.Threading.Tasks;

    public interface IDataProvider<T>
    {
        Task<T> GetDataAsync();
    }

    public interface IFilteredDataProvider<T, in TFilter>
    {
        Task<T> GetFilteredDataAsync(TFilter filter);
    }
}
