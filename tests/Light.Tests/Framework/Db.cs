using System;
using Light.Framework.Castle;
using Light.Framework.Component;
using Light.Framework.Model;
using Light.Utility.Security;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Light.Tests.Framework
{
    /// <summary>Starts the application once on the MariaDB the shipped settings name, and makes test data.</summary>
    public static class Db
    {
        private static readonly object sync = new object();
        private static bool started;

        public static void Start()
        {
            lock (sync)
            {
                if (!started)
                {
                    // The table of the tests' own entity, Note.
                    using (ISQLExecuter executer = SQLManager.CreateExecuter(SQLManager.GetDbConnection()))
                    {
                        executer.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS TestNotes (ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY, Title VARCHAR(255), Amount INT, " +
                            "TimeCreated DATETIME, TimeUpdated DATETIME, Organization_ID INT REFERENCES Organization (ID))");
                    }
                    ServerApplication.Start(typeof(Db).Assembly);
                    started = true;
                }
            }
            ServerApplication.User = null;
        }

        /// <summary>A name no earlier run has used.</summary>
        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>A stored organization whose term has run out, as every organization here has.</summary>
        public static Organization Organization()
        {
            Organization org = new Organization { Name = Unique("org"), TimePaid = DateTime.Now.AddYears(-1), TimeExpire = DateTime.Now.AddDays(-1) };
            EntityMediator<Organization>.Create(org);
            return org;
        }

        /// <summary>A stored user of the organization, with the password kept as UserComponent expects.</summary>
        public static User User(Organization org, bool super, string password = "pw", params Role[] roles)
        {
            User user = new User { Name = Unique("u"), Phone = Unique("1"), IsSuper = super, Organization = org, Password = Base64StringCryptor.Encrypt(password) };
            foreach (Role role in roles)
            {
                user.Roles.Add(role);
            }
            EntityMediator<User>.Create(user);
            return user;
        }
    }
}
