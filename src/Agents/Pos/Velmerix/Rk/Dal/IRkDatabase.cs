/*
 * Contract for a disposable backend that configures and migrates an EF Core context.
 */
namespace Agents.Pos.Velmerix.Rk.Dal
{
	using System;
	using Microsoft.EntityFrameworkCore;

	public interface IRkDatabase : IDisposable
	{
		void Migrate(DbContext dataContext);
		void OnConfiguring(DbContextOptionsBuilder optionsBuilder);
	}
}
