/*
 * Console demo of the framework. It checks for three arguments, starts ActiveRecord, and sets up
 * an organization and super user when the user table is empty. It then logs in, prints all users
 * and the five newest log rows, and logs out. The exit code is 0 on success, 1 for a failed login
 * and 2 for wrong usage.
 */
using System;
using System.Collections.Generic;
using Light.Framework;
using Light.Framework.Castle;
using Light.Framework.Component;
using Light.Framework.Contract;
using Light.Framework.Model;
using Light.Utility;
using Light.Utility.Security;
using NHibernate.Criterion;

namespace Example
{
    /// <summary>
    /// Signs in to Light: creates the first (super) user when there is none, logs in, lists the users
    /// and the newest log rows, and logs out.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("用法: Example.exe 用户名或手机号 手机号 密码");
                return 2;
            }
            string name = args[0], phone = args[1], password = args[2];
            // With no extra assemblies, only the framework assembly's entities are mapped.
            ServerApplication.Start();
            IUserComponent users = ServerApplication.ComponentFactory.Create<IUserComponent>();

            // Only an empty user table triggers setup, so later runs go straight to login.
            if (users.Count() == 0)
            {
                // The first user is set up by the system user, as the operation log records.
                using (new AppUser())
                {
                    Organization org = new Organization { Name = name, TimePaid = DateTime.Now, TimeExpire = DateTime.Now };
                    Console.WriteLine("机构: " + new BaseComponent<Organization>().Save(org).Message);
                    User super = new User { Name = name, Phone = phone, IsSuper = true, Organization = org, Password = Base64StringCryptor.Encrypt(password) };
                    Console.WriteLine("用户: " + users.Save(super).Message);
                }
            }

            // Login receives the password exactly as typed on the command line.
            OperateResult login = users.Login(name, password);
            Console.WriteLine(login.Message);
            if (!login.IsSucced)
            {
                return 1;
            }

            Console.WriteLine("用户:");
            foreach (User user in users.GetAll())
            {
                Console.WriteLine("  " + user.FriendlyName);
            }

            ILogComponent logs = ServerApplication.ComponentFactory.Create<ILogComponent>();
            // Descending ID puts the newest rows first, so page 1 of size 5 holds the five most
            // recent while total still counts every log row.
            logs.ModelOrder = new ModelOrder { Orders = new[] { Order.Desc("ID") } };
            int total;
            IList<Log> newest = logs.Search(new SearchArgs(), 1, 5, out total);
            Console.WriteLine("日志 (共 " + total + " 条，最新 " + newest.Count + " 条):");
            foreach (Log log in newest)
            {
                Console.WriteLine("  " + log.TimeCreated.ToString("yyyy-MM-dd HH:mm:ss") + " [" + EnumHelper.GetEnumDesc(log.LogType) + "] " + log.Content);
            }

            users.Logout();
            return 0;
        }
    }
}
