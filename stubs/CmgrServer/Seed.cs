// Replacement for the CMGR SOAP service: the plain data a new data file starts with. Test values
// only: tenant T1001 / tenant1, staff member staff / staff1.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CmgrWcfService;
using Ixvirio.Cmgr.Configuration;

namespace CmgrServer
{
    public static class Seed
    {
        const string UserDefined = "Ixvirio.Cmgr.Shared.Model.Participant+";

        public static CmgrData Create(string baseUrl)
        {
            var data = new CmgrData();
            data.Configurations.Add(new SmartConfiguration
            {
                Configuration = Configuration(baseUrl),
                Disabilities = new[] { "None", "Mobility", "Hearing", "Sight" },
                Ethnicities = new[] { "White", "Mixed", "Asian", "Black", "Other" },
                Languages = new[] { "English", "Welsh", "Polish" },
                ParticipantTypes = new[] { "Tenant", "Staff" },
                UserDefinedFields = new[]
                {
                    new PropertyField { Name = "Bedrooms", Type = UserDefined + "UserDefinedInteger" },
                    new PropertyField { Name = "Balance", Type = UserDefined + "UserDefinedDecimal" }
                }
            });

            var tenant = Person("T1001", "tenant1", "Tenant", "Mr", "Alex", "Green", "Male", new DateTime(1980, 4, 12));
            tenant.Set("TenancyReference", "T1001");
            tenant.Set("PostalAddress", "1 Station Road\nSpringfield\nSP1 1AA");
            tenant.Set("EmailAddress", "alex.green@example.org");
            tenant.Set("MobileNumber", "07700 900001");
            tenant.Set("CommunicationMethod", "Email");
            tenant.Set("Language", "English");
            tenant.Set("ReceiveNewsletter", true);
            tenant.Set("Bedrooms", 2);
            tenant.Set("Balance", 125.50m);
            DateTime today = DateTime.Today;
            tenant.Messages.Add(new StoredMessage { ID = Guid.NewGuid(), MessageDate = today.AddDays(-2), Subject = "Gas safety check", Body = "Your yearly gas safety check is due next week. Can our engineer call on Tuesday morning?", Responses = "Yes:No:" });
            tenant.Messages.Add(new StoredMessage { ID = Guid.NewGuid(), MessageDate = today.AddDays(-10), Subject = "Residents' survey", Body = "Tell us what you think of the repairs service.", Responses = "Freeform" });
            tenant.Transactions.Add(new Transaction { Transaction_Date = today.AddDays(-28), Transaction_Type = "Rent due", Transaction_Amount = 450.00m });
            tenant.Transactions.Add(new Transaction { Transaction_Date = today.AddDays(-21), Transaction_Type = "Payment", Transaction_Amount = -450.00m });
            tenant.Transactions.Add(new Transaction { Transaction_Date = today.AddDays(-7), Transaction_Type = "Rent due", Transaction_Amount = 125.50m });
            tenant.Repairs.Add(new Repair { JobNumber = "R-2001", Status = "Open", Date = today.AddDays(-3), Contractor = "Springfield Plumbing", Description = "Kitchen tap leaking" });
            tenant.Repairs.Add(new Repair { JobNumber = "R-1987", Status = "Closed", Date = today.AddDays(-60), Contractor = "Bright Electrics", Description = "Hall light not working" });
            tenant.Documents.Add(new Document { Id = Guid.NewGuid(), Filename = "Tenancy agreement", Extension = ".txt", Data = Encoding.UTF8.GetBytes("Tenancy agreement for 1 Station Road, reference T1001.\n") });
            data.Participants.Add(tenant);

            var member = Person(null, null, "Tenant", "Ms", "Sam", "Green", "Female", new DateTime(1983, 9, 30));
            data.Participants.Add(member);

            var staff = Person("staff", "staff1", "Staff", "Mrs", "Pat", "Officer", "Female", new DateTime(1975, 1, 5));
            staff.Set("HouseholdReference", "");
            data.Participants.Add(staff);

            data.News.Add(new NewsItem { Title = "Summer fun day", Link = baseUrl + "/news/1", Description = "Join us on the green for the residents' fun day.", PubDate = today.AddDays(-1), Guid = "news-1" });
            data.News.Add(new NewsItem { Title = "New repairs line", Link = baseUrl + "/news/2", Description = "The repairs line is now open until 8pm.", PubDate = today.AddDays(-5), Guid = "news-2" });
            return data;
        }

        static StoredParticipant Person(string username, string password, string type, string title, string first, string last, string gender, DateTime birth)
        {
            var p = new StoredParticipant { Id = Guid.NewGuid(), Username = username, Password = password };
            p.Set("ParticipantType", type);
            p.Set("Title", title);
            p.Set("FirstName", first);
            p.Set("LastName", last);
            p.Set("Gender", gender);
            p.Set("BirthDate", birth);
            p.Set("HouseholdReference", "H-1001");
            return p;
        }

        static SmartphoneConfiguration Configuration(string baseUrl)
        {
            DateTime monday = DateTime.Today.AddDays(((int)DayOfWeek.Monday - (int)DateTime.Today.DayOfWeek + 7) % 7);
            return new SmartphoneConfiguration
            {
                reference = "Springfield Homes",
                image = "",
                registerurl = baseUrl + "/register",
                forgotpasswordurl = baseUrl + "/forgotpassword",
                userContext = "Springfield Homes",
                staffParticipantTypes = new[] { "Staff" },
                standardParticipantTypes = new[] { "Tenant" },
                staffmessage = Guid.NewGuid(),
                mainMenuItem = Menu(new MainMenuItem { alertTitle = "", alertText = "" }, "Home", -1),
                profileMenuItem = Menu(new ProfileMenuItem
                {
                    householdMembersField = "HouseholdReference",
                    profileChangeMode = true,
                    profileFields = new[]
                    {
                        Field("Title", "Title"), Field("FirstName", "First name", true), Field("LastName", "Last name", true),
                        Field("Gender", "Gender"), Field("BirthDate", "Date of birth"), Field("PostalAddress", "Address", false, false),
                        Field("EmailAddress", "Email"), Field("MobileNumber", "Mobile"), Field("CommunicationMethod", "Contact by"),
                        Field("Language", "Language"), Field("ReceiveNewsletter", "Newsletter"), Field("Bedrooms", "Bedrooms"),
                        Field("TenancyReference", "Tenancy", false, false)
                    }
                }, "Profile", 0),
                messagesMenuItem = Menu(new MessagesMenuItem(), "Messages", 1),
                rentsMenuItem = Menu(new RentsMenuItem
                {
                    affixes = new RentsAffix[0],
                    reportfields = new ReportsField[0],
                    balanceField = "Balance",
                    tenancyreferencefield = "TenancyReference",
                    paymenturl = baseUrl + "/pay"
                }, "Rents", 2),
                repairMenuItem = Menu(new RepairMenuItem
                {
                    customText = "",
                    quickMessageText = "",
                    jobtypes = new[] { "Plumbing", "Electrical" },
                    repairLocations = new[]
                    {
                        Location("Kitchen", ("Plumbing", "Leaking tap", "Plumbing"), ("Electrical", "Socket not working", "Electrical")),
                        Location("Bathroom", ("Plumbing", "Blocked sink", "Plumbing"), ("Plumbing", "Toilet not flushing", "Plumbing"))
                    },
                    repairTimes = new[] { Week("Plumbing", monday), Week("Electrical", monday), Week("Plumbing", monday.AddDays(7)) }
                }, "Repairs", 3),
                documentsMenuItem = Menu(new DocumentsMenuItem(), "Documents", 4),
                newsMenuItem = Menu(new NewsMenuItem
                {
                    newsfeeds = new[] { new News { title = "Springfield news", url = baseUrl + "/news.rss", colour = "#0090ff" } }
                }, "News", 5),
                contactMenuItem = Menu(new ContactMenuItem
                {
                    address = "Springfield Homes, 10 High Street, Springfield",
                    customContactInformation = "",
                    getTenantLocation = true,
                    contactEmailTypes = new[]
                    {
                        new ContactUsLink { displayName = "Rents", emailAddress = "rents@example.org" },
                        new ContactUsLink { displayName = "General enquiry", emailAddress = "info@example.org" }
                    }
                }, "Contact Us", 6),
                usefulMenuItem = Menu(new UsefulLinksMenuItem
                {
                    customInformation = "Office hours: Monday to Friday, 9am to 5pm.",
                    links = new[] { new URLLink { displayName = "Springfield Homes", url = baseUrl + "/" } }
                }, "Useful Links", 7)
            };
        }

        static T Menu<T>(T item, string caption, int position) where T : BaseMenuItem
        {
            item.caption = caption;
            item.position = position;
            item.about = "";
            item.description = "";
            item.menuImage = "";
            return item;
        }

        static ProfileField Field(string name, string display, bool required = false, bool enabled = true)
        {
            return new ProfileField { fieldName = name, displayName = display, required = required, enabled = enabled, visible = true };
        }

        static RepairsLocation Location(string location, params (string category, string sub, string jobtype)[] entries)
        {
            return new RepairsLocation
            {
                location = location,
                categories = entries.GroupBy(e => e.category).Select(g => new RepairsCategoryField
                {
                    category = g.Key,
                    subcategorys = g.Select(e => new RepairsSubCategoryField { subcategory = e.sub, jobtype = e.jobtype }).ToArray()
                }).ToArray()
            };
        }

        static RepairStartDate Week(string jobType, DateTime monday)
        {
            Func<int, RepairDay> day = n => new RepairDay
            {
                times = n >= 5 ? new RepairTime[0] : new[]
                {
                    new RepairTime { start = monday.AddDays(n).AddHours(9), end = monday.AddDays(n).AddHours(12) },
                    new RepairTime { start = monday.AddDays(n).AddHours(13), end = monday.AddDays(n).AddHours(17) }
                }
            };
            return new RepairStartDate
            {
                jobType = jobType, weekCommencing = monday,
                monday = day(0), tuesday = day(1), wednesday = day(2), thursday = day(3), friday = day(4), saturday = day(5), sunday = day(6)
            };
        }
    }
}
