/*
 * Supplies DbContext option setup and schema migration for a context; implementations are
 * disposable.
 */
using System;
using Microsoft.EntityFrameworkCore;

namespace Agents.Pos.Core.Dal
{
    internal interface IDatabaseSettings : IDisposable
    {
        void Migrate(DbContext dataContext);
        void OnConfiguring(DbContextOptionsBuilder optionsBuilder);
    }
}
