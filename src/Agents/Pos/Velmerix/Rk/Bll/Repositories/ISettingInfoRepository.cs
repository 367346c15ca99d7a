/*
 * Stores SettingInfo entries addressed by id or by name; they are read singly or all at once, and
 * removed singly by id, name or entity, or all together.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Repositories
{
    using Agents.Pos.Velmerix.Rk.Bll.Model;

    using System.Collections.Generic;

    public interface ISettingInfoRepository
    {
                        SettingInfo Get(long id);

        SettingInfo GetByName(string settingName);

        IList<SettingInfo> GetAll();

        void Save(SettingInfo settingInfo);

        void Remove(long id);

        void RemoveByName(string settingName);

        void Remove(SettingInfo entity);

        void RemoveAll();
    }
}
