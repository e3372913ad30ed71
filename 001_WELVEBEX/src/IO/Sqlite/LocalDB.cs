/*
 * Keeps the app's crimps, crimp types, works, inspections and crimp pictures in a local SQLite
 * database. The connection comes from a platform service. The constructor starts table creation
 * and seeding as a task, and every query method awaits that task first (directly, or through
 * GetPictureByFilePath). Deletes are soft: works, crimps and pictures are flagged as archived
 * inside a transaction and their rows stay. GetWorks joins crimps to works with raw SQL, maps each
 * row into a flat private class, then groups the rows back into one WorkSet per work and filters
 * the sets by role.
 */
using WELVEBEX.Data;
using WELVEBEX.Model.Sqlite;
using SQLite.Net;
using SQLite.Net.Async;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WELVEBEX.IO.Sqlite
{
    public class LocalDB
    {
        /// <summary>
        /// Assigned only inside Init, so it is null until that task has got the connection, which
        /// is why callers await initialization before touching it.
        /// </summary>
        private SQLiteAsyncConnection db { get; set; }

        /// <summary>
        /// Table creation and seeding; every query awaits it first.
        /// </summary>
        private Task initialization;

        /// <summary>
        /// Init is started here but not awaited, so the constructor returns at once. Queries made
        /// later await the stored task and run only after the tables exist.
        /// </summary>
        public LocalDB()
        {
            initialization = Init();
        }

        /// <summary>
        /// CreateTableAsync is called for each of the five model types, and the two crimp types are
        /// seeded after the tables are created.
        /// </summary>
        private async Task Init()
        {
            db = DependencyService.Get<ISqliteConnection>().GetConnection();
            await db.CreateTableAsync<Crimp>();
            await db.CreateTableAsync<CrimpType>();
            await db.CreateTableAsync<Work>();
            await db.CreateTableAsync<Inspection>();
            await db.CreateTableAsync<CrimpPicture>();
            CrimpType[] crimpTypes = {
                new CrimpType()
                {
                    ID = 1,
                    Description = "Cu"
                },
                new CrimpType()
                {
                    ID = 2,
                    Description = "Al"
                }
            };
            // Seeding runs only when the table holds fewer than two rows. On a fresh database the
            // count is 0, so the rows Cu (ID 1) and Al (ID 2) are inserted. A table that already
            // holds two or more rows is left unchanged.
            if ((await db.Table<CrimpType>().CountAsync()) < 2)
                await db.InsertAllAsync(crimpTypes);
        }

        /// <summary>
        /// Replaces the initialization task, so queries issued after this call wait for the new
        /// Init instead of the already completed one.
        /// </summary>
        internal void ClearAll()
        {
            DependencyService.Get<ISqliteConnection>().DropDatabase();
            // Drops the whole database, then re-runs Init to recreate empty tables and reseed the
            // crimp types.
            initialization = Init();
        }

        /// <summary>
        /// FirstOrDefaultAsync yields null when no crimp type has this ID.
        /// </summary>
        internal async Task<CrimpType> GetCrimpType(int id)
        {
            await initialization;
            return await db.Table<CrimpType>().Where(x => x.ID == id).FirstOrDefaultAsync();
        }

        internal async Task<IList<CrimpType>> GetCrimpTypes()
        {
            await initialization;
            return await db.Table<CrimpType>().ToListAsync();
        }

        /// <summary>
        /// Returns null when no crimp has this ID.
        /// </summary>
        internal async Task<Crimp> GetCrimp(int crimpID)
        {
            await initialization;
            return await db.Table<Crimp>().Where(x => x.ID == crimpID).FirstOrDefaultAsync();
        }

        internal async Task<List<Inspection>> GetInspectionsByCrimpID(int crimpID)
        {
            await initialization;
            // The newest inspection comes first, ordered by Created.
            return await db.Table<Inspection>().Where(x => x.CrimpID == crimpID).OrderByDescending(Value => Value.Created).ToListAsync();
        }
        internal async Task<List<Inspection>> GetInspectionsByCrimpIDs(int[] crimpIDs)
        {
            await initialization;
            // The IDs are joined into a comma list for the IN clause. For example, [3, 7] becomes
            // "3,7" and the SQL reads "WHERE CrimpID IN (3,7)". Rows come back newest first, as in
            // the single-ID query.
            string ids = string.Join(",", crimpIDs);
            return await db.QueryAsync<Inspection>(string.Format("SELECT * FROM Inspection WHERE CrimpID IN ({0}) ORDER BY Created DESC;", ids));
        }

        /// <summary>
        /// A flat row shape for the join query in GetWorks. QueryAsync fills it by column name, so
        /// each property must match a column alias in that SELECT. It carries crimp columns plus
        /// the owning work's columns.
        /// </summary>
        private class CrimpWorkJoined
        {
            public int ID { get; set; }
            public string SN { get; set; }
            public bool IsFromCloud { get; set; }
            public int TypeID { get; set; }
            public string Size { get; set; }
            public string SizeUnit { get; set; }
            public string ToolID { get; set; }
            public double AF { get; set; }
            public double PreasurePSI { get; set; }
            public DateTime Timestamp { get; set; }
            public int WorkID { get; set; }
            public double? Torque { get; set; }
            public double? OldTorque { get; set; }
            public string Location { get; set; }
            public string OldLocation { get; set; }
            public string Notes { get; set; }
            public string OldNotes { get; set; }
            public bool IsGood { get; set; }
            public DateTime? DateUploaded { get; set; }
            public bool IsArchived { get; set; }
            public string Comment { get; set; }
            public bool? IsApproved { get; set; }
            public string CreatedBy { get; set; }
            public string AccessCode { get; set; }
            public string JobID { get; set; }
            public string JobName { get; set; }
            public string SiteID { get; set; }
            public string SiteName { get; set; }
            public string CompanyID { get; set; }
            public bool IsWorkArchived { get; set; }
            public Role Role { get; set; }

        }

        /// <summary>
        /// Returns one WorkSet per work that has at least one matching crimp. Archived crimps are
        /// always excluded, and uploaded crimps are excluded unless areUploadedCrimpsIncluded is
        /// true.
        /// </summary>
        internal async Task<IList<WorkSet>> GetWorks(Role role, bool areUploadedCrimpsIncluded = false)
        {
            await initialization;
            StringBuilder strBuilder = new StringBuilder();
            // Because this is an INNER JOIN, a work with no qualifying crimps produces no rows and
            // therefore never appears in the result.
            strBuilder.Append("SELECT c.ID, c.SN, c.IsFromCloud, c.TypeID, c.Size, c.SizeUnit, c.ToolID, c.AF, c.Notes, c.OldNotes, c.PreasurePSI, c.Timestamp, c.WorkID, c.Torque, c.OldTorque, c.Location, c.OldLocation, c.IsGood, c.DateUploaded, c.IsArchived, c.Comment, c.IsApproved, c.CreatedBy, w.AccessCode, w.JobID, w.JobName, w.SiteID, w.SiteName, w.CompanyID, w.Role, w.IsWorkArchived FROM Crimp c INNER JOIN Work w ON c.WorkID = w.ID WHERE c.IsArchived != 1");
            if (!areUploadedCrimpsIncluded)
            {
                // A crimp counts as uploaded once DateUploaded is set; SetDateUploaded stamps that
                // value.
                strBuilder.Append(" AND c.DateUploaded IS NULL");
            }
            var list = await db.QueryAsync<CrimpWorkJoined>(strBuilder.ToString());
            // The key holds every work column, so all rows of one work fall into one group. Each
            // group becomes a Work plus the list of its crimps converted by ConvertToCrimps.
            var works = list.GroupBy(w => new { w.AccessCode, w.JobID, w.JobName, w.SiteID, w.SiteName, w.CompanyID, w.WorkID, w.Role, w.IsWorkArchived })
                .Select(wr => new WorkSet()
                {
                    WorkData = new Work()
                    {
                        ID = wr.Key.WorkID,
                        AccessCode = wr.Key.AccessCode,
                        CompanyID = wr.Key.CompanyID,
                        JobID = wr.Key.JobID,
                        JobName = wr.Key.JobName,
                        SiteID = wr.Key.SiteID,
                        SiteName = wr.Key.SiteName,
                        Role = wr.Key.Role,
                        IsWorkArchived = wr.Key.IsWorkArchived
                    },
                    Crimps = ConvertToCrimps(wr.ToList())
                })
                .ToList();

            // Installer and Supervisor share visibility. Asking as either role returns the works
            // of both; for example, a Supervisor also sees Installer works.
            if (role == Role.Installer || role == Role.Supervisor)
            {
                return works.Where(x => x.WorkData.Role == Role.Installer || x.WorkData.Role == Role.Supervisor).ToList();
            }

            // Any other role keeps only the works whose stored Role equals it exactly. The list is
            // filtered in place.
            works.RemoveAll(x => x.WorkData.Role != role);

            return works;
        }

        /// <summary>
        /// Archives rather than deletes. Inside one transaction it sets IsWorkArchived on the Work
        /// and IsArchived = 1 on its crimps, and the rows stay in the tables. Returns true when the
        /// work exists.
        /// </summary>
        internal async Task<bool> DeleteWork(int WorkID)
        {
            await initialization;
            bool result = false;
            await db.RunInTransactionAsync((connection) =>
            {
                try
                {
                    // Looks up the work by ID; null when it does not exist, in which case only the
                    // crimp update below happens.
                    var work = connection.Table<Work>()
                        .Where(x => x.ID == WorkID).FirstOrDefault();
                    if (work != null)
                    {
                        work.IsWorkArchived = true;
                        connection.Update(work);
                    }

                    // Loads every crimp of the work, archived or not, to build the ID list for the
                    // bulk UPDATE below.
                    List<Crimp> crimpToDelete = connection.Table<Crimp>().Where(x => x.WorkID == WorkID).ToList();
                    var crimpIDS = String.Join(",", crimpToDelete.Select(x => x.ID));
                    // Sets IsArchived = 1 on each listed crimp in a single statement, for example
                    // "UPDATE Crimp SET IsArchived = 1 WHERE ID IN (4,5)".
                    connection.Execute(string.Format("UPDATE {0} SET {1} = 1 WHERE {2} IN ({3})",
                        "Crimp", "IsArchived", "ID", crimpIDS));
                    connection.Commit();
                    // Reports only whether the work row existed; the crimp update has run either
                    // way.
                    result = work != null;
                }
                catch (Exception e)
                {
                    // Rollback any changes made in the session
                    connection.Rollback();
                    throw e;
                }
            });
            return result;
        }

        /// <summary>
        /// The batch form of DeleteWork. It archives each listed work that exists and all crimps
        /// belonging to any listed work, in one transaction. It returns true whenever the
        /// transaction completes, however many IDs matched.
        /// </summary>
        internal async Task<bool> DeleteWork(IList<int> WorkIDs)
        {
            await initialization;
            bool result = false;
            await db.RunInTransactionAsync((connection) =>
            {
                try
                {
                    // Contains over the ID list acts as a membership test against the listed work
                    // IDs.
                    var works = connection.Table<Work>().Where(x => WorkIDs.Contains(x.ID)).ToList();
                    foreach (var work in works)
                    {
                        work.IsWorkArchived = true;
                    }
                    connection.UpdateAll(works);
                    List<Crimp> crimpToDelete = connection.Table<Crimp>().Where(x => WorkIDs.Contains(x.WorkID)).ToList();
                    var crimpIDS = String.Join(",", crimpToDelete.Select(x => x.ID));
                    connection.Execute(string.Format("UPDATE {0} SET {1} = 1 WHERE {2} IN ({3})",
                        "Crimp", "IsArchived", "ID", crimpIDS));
                    connection.Commit();
                    result = true;
                }
                catch (Exception e)
                {
                    // Rollback any changes made in the session
                    connection.Rollback();
                    throw e;
                }
            });
            return result;
        }

        /// <summary>
        /// Soft-deletes crimps by setting IsArchived = 1 for the given IDs in one transaction. IDs
        /// with no row are simply not matched, and the result is true whenever the statement
        /// commits.
        /// </summary>
        internal async Task<bool> DeleteCrimps(IList<int> CrimpIDs)
        {
            await initialization;
            bool result = false;
            await db.RunInTransactionAsync((connection) =>
            {
                try
                {
                    var crimpIDS = String.Join(",", CrimpIDs);
                    connection.Execute(string.Format("UPDATE {0} SET {1} = 1 WHERE {2} IN ({3})",
                        "Crimp", "IsArchived", "ID", crimpIDS));
                    connection.Commit();
                    result = true;
                }
                catch (Exception e)
                {
                    // Rollback any changes made in the session
                    connection.Rollback();
                    throw e;
                }
            });
            return result;
        }

        /// <summary>
        /// Copies the crimp columns of each joined row into a Crimp and leaves the work columns
        /// behind. The input order is kept.
        /// </summary>
        private List<Crimp> ConvertToCrimps(List<CrimpWorkJoined> list)
        {
            List<Crimp> crimps = new List<Crimp>();
            foreach (var el in list)
            {
                crimps.Add(new Crimp()
                {
                    ID = el.ID,
                    AF = el.AF,
                    IsFromCloud = el.IsFromCloud,
                    DateUploaded = el.DateUploaded,
                    IsArchived = el.IsArchived,
                    IsApproved = el.IsApproved,
                    Comment = el.Comment,
                    IsGood = el.IsGood,
                    Location = el.Location,
                    OldLocation = el.OldLocation,
                    Notes = el.Notes,
                    OldNotes = el.OldNotes,
                    PreasurePSI = el.PreasurePSI,
                    Size = el.Size,
                    SizeUnit = el.SizeUnit,
                    SN = el.SN,
                    Timestamp = el.Timestamp,
                    ToolID = el.ToolID,
                    Torque = el.Torque,
                    OldTorque = el.OldTorque,
                    TypeID = el.TypeID,
                    WorkID = el.WorkID,
                    CreatedBy = el.CreatedBy
                });
            }
            return crimps;
        }

        /// <summary>
        /// Upserts by ID and throws when more than one row shares it. A new ID is inserted whole.
        /// For an existing ID only Torque, Location, Notes, DateUploaded, IsArchived, Comment and
        /// IsApproved are copied onto the stored row; fields such as SN, Size and OldTorque keep
        /// their stored values.
        /// </summary>
        internal async Task<bool> SaveCrimp(Crimp crimp)
        {
            await initialization;
            var result = false;
            List<Crimp> checkCrimp = await db.Table<Crimp>().Where(x => x.ID == crimp.ID).ToListAsync();
            if (checkCrimp.Count > 1)
                throw new Exception("Duplicated crimps found");
            if (checkCrimp.Count == 0)
            {
                // Success is judged only by the returned count not being -1.
                result = (await db.InsertAsync(crimp)) != -1;
                return result;
            }
            var oldCrimp = checkCrimp[0];
            oldCrimp.Torque = crimp.Torque;
            oldCrimp.Location = crimp.Location;
            oldCrimp.Notes = crimp.Notes;
            oldCrimp.DateUploaded = crimp.DateUploaded;
            oldCrimp.IsArchived = crimp.IsArchived;
            oldCrimp.Comment = crimp.Comment;
            oldCrimp.IsApproved = crimp.IsApproved;
            result = (await db.UpdateAsync(oldCrimp)) != -1;
            return result;
        }

        /// <summary>
        /// Upserts by ID in the same way as SaveCrimp. An existing inspection takes only Comment
        /// and IsApproved from the argument.
        /// </summary>
        internal async Task<bool> SaveInspection(Inspection inspection)
        {
            await initialization;
            var result = false;
            List<Inspection> checkInspection = await db.Table<Inspection>().Where(x => x.ID == inspection.ID).ToListAsync();
            if (checkInspection.Count > 1)
                throw new Exception("Duplicated inspections found");
            if (checkInspection.Count == 0)
            {
                result = (await db.InsertAsync(inspection)) != -1;
                return result;
            }
            var inspectionLoad = checkInspection[0];
            inspectionLoad.Comment = inspection.Comment;
            inspectionLoad.IsApproved = inspection.IsApproved;
            result = (await db.UpdateAsync(inspectionLoad)) != -1;
            return result;
        }

        /// <summary>
        /// Works for any table type exposing ID and DateUploaded. Each matching row is stamped with
        /// the current UTC time and updated one at a time, not in a transaction. IDs with no row
        /// are ignored, and an empty list changes nothing.
        /// </summary>
        internal async Task SetDateUploaded<T>(IList<int> ids) where T : class, IDateUploaded
        {
            await initialization;
            var objs = await db.Table<T>().Where(x => ids.Contains(x.ID)).ToListAsync();
            if (objs.Any())
            {
                foreach (var item in objs)
                {
                    // DateTime.UtcNow is read per item, so rows in one call can carry slightly
                    // different stamps.
                    item.DateUploaded = DateTime.UtcNow;
                    await db.UpdateAsync(item);
                }

            }
        }

        /// <summary>
        /// Returns null when no work has this ID.
        /// </summary>
        internal async Task<Work> GetWork(int workID)
        {
            await initialization;
            return await db.Table<Work>().Where(x => x.ID == workID).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns true unless the insert reports -1.
        /// </summary>
        internal async Task<bool> CreateWork(Work work)
        {
            await initialization;
            return ((await db.InsertAsync(work)) != -1);
        }

        /// <summary>
        /// Writes every column of the given work back to the row with the same key.
        /// </summary>
        internal async Task<bool> UpdateWork(Work work)
        {
            await initialization;
            return ((await db.UpdateAsync(work)) != -1);
        }

        /// <summary>
        /// Keyed on FilePath rather than ID. An existing row has every listed field overwritten,
        /// including CrimpID, so a path can be moved to another crimp; its upload and archive
        /// state stay as they are.
        /// </summary>
        internal async Task<bool> SaveCrimpPicture(CrimpPicture crimpPicture)
        {
            await initialization;
            var result = false;
            // Pictures are matched by FilePath, so two pictures with the same path count as one
            // record.
            List<CrimpPicture> checkCrimpPicture = await db.Table<CrimpPicture>().Where(x => x.FilePath == crimpPicture.FilePath).ToListAsync();
            if (checkCrimpPicture.Count > 1)
                throw new Exception("Duplicated picture of crimps found");
            if (checkCrimpPicture.Count == 0)
            {
                result = (await db.InsertAsync(crimpPicture)) != -1;
                return result;
            }
            var crimpPic = checkCrimpPicture[0];
            crimpPic.CrimpID = crimpPicture.CrimpID;
            crimpPic.CreateDate = crimpPicture.CreateDate;
            crimpPic.FilePath = crimpPicture.FilePath;
            crimpPic.FileSize = crimpPicture.FileSize;
            result = (await db.UpdateAsync(crimpPic)) != -1;
            return result;
        }

        /// <summary>
        /// Returns every picture of the crimp, including archived and uploaded ones.
        /// </summary>
        internal async Task<List<CrimpPicture>> GetPicturesByCrimpID(int crimpID)
        {
            await initialization;
            return await db.Table<CrimpPicture>().Where(x => x.CrimpID == crimpID).ToListAsync();
        }

        /// <summary>
        /// Returns null when no picture is stored under this path.
        /// </summary>
        internal async Task<CrimpPicture> GetPictureByFilePath(string filePath)
        {
            await initialization;
            return await db.Table<CrimpPicture>().Where(x => x.FilePath == filePath).FirstOrDefaultAsync();
        }
        /// <summary>
        /// Returns only pictures still waiting for upload: not yet stamped with DateUploaded and
        /// not archived.
        /// </summary>
        internal async Task<List<CrimpPicture>> GetPictures()
        {
            await initialization;
            return await db.Table<CrimpPicture>().Where(x => x.DateUploaded == null && !x.IsArchived).ToListAsync();
        }

        /// <summary>
        /// Initialization is awaited inside GetPictureByFilePath. An unknown path returns false
        /// without opening a transaction; otherwise the picture is flagged IsArchived and its row
        /// is kept.
        /// </summary>
        internal async Task<bool> DeleteCrimpPicture(string filePath)
        {
            bool result = false;
            var crimpData = await GetPictureByFilePath(filePath);
            if (crimpData == null)
                return false;
            await db.RunInTransactionAsync((connection) =>
            {
                try
                {
                    crimpData.IsArchived = true;
                    connection.Update(crimpData);
                    connection.Commit();
                    result = true;
                }
                catch (Exception e)
                {
                    // Rollback any changes made in the session
                    connection.Rollback();
                    throw e;
                }
            });
            return result;
        }
    }

}
