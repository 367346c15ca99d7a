/*
 * Keeps named settings in SQLite through EF Core, with one context per call. Lookup by name is
 * case-insensitive. The removals by id and by name first read the setting, then delete it through
 * Remove(SettingInfo), so each uses two contexts in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Microsoft.EntityFrameworkCore;

namespace Agents.Pos.Velmerix.Rk.Dal.Repositories
{
    public class SettingsRepository : ISettingInfoRepository
    {
        private readonly DbContextFactory dataContextFactory;

        private const string sqlDeleteAll = "delete from settings";

        public SettingsRepository(DbContextFactory dataContextFactory)
        {
            this.dataContextFactory = dataContextFactory;
        }

        public SettingInfo Get(long id)
        {
            using (var db = dataContextFactory.Create(nameof(Get))) return db.Settings.Find(id);
        }

        public SettingInfo GetByName(string settingName)
        {
            // Returns null when no setting matches. If several names differ only in letter case,
            // FirstOrDefault returns an undefined one of them.
            using (var db = dataContextFactory.Create(nameof(GetByName)))
                return db.Settings.FirstOrDefault(s => s.SettingName.ToUpper() == (settingName == null ? null : settingName.ToUpperInvariant()));
        }

        public IList<SettingInfo> GetAll()
        {
            using (var db = dataContextFactory.Create(nameof(GetAll)))
                return db.Settings.ToList();
        }

        public void Remove(long id)
        {
            // Get and Remove each open their own context; a null result ends the call without a
            // write.
            var setting = Get(id);
            if (setting == null) return;
            Remove(setting);
        }

        public void Remove(SettingInfo entity)
        {
            using (var db = dataContextFactory.Create(nameof(Remove)))
            {
                db.Settings.Remove(entity);
                db.SaveChanges();
            }
        }

        public void RemoveAll()
        {
            // Clears the table in one statement, with no load and no SaveChanges.
            using (var db = dataContextFactory.Create(nameof(RemoveAll)))
                db.Database.ExecuteSqlCommand(sqlDeleteAll);
        }

        public void RemoveByName(string settingName)
        {
            // Only the first matching setting is removed; other rows whose names differ only in
            // case remain.
            var setting = GetByName(settingName);
            if (setting == null) return;
            Remove(setting);
        }

        public void Save(SettingInfo settingInfo)
        {
            using (var db = dataContextFactory.Create(nameof(Save)))
            {
                var existentSetting = db.Settings.Find(settingInfo.Id);
                if (existentSetting == null)
                {
                    db.Settings.Add(settingInfo);
                }
                else
                {
                    // Detach the copy Find loaded so Update can attach settingInfo under the same
                    // key.
                    db.Entry(existentSetting).State = Microsoft.EntityFrameworkCore.EntityState.Detached;
                    db.Settings.Update(settingInfo);
                }
                db.SaveChanges();
            }
        }
    }
}
