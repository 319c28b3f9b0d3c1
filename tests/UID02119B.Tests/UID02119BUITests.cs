using System;
using System.IO;
using System.Web;
using System.Configuration;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ixlelin.Framework.Util;
using Xunit;

namespace Ixlelin.UserPanel.Tests
{
    /// <summary>
    /// The screen as ASP.NET runs it: UID02119BUI handles a request built in-process.
    /// </summary>
    public class UID02119BUITests
    {
        /// <summary>
        /// Outside a web host, System.Web's start puts a configuration of its own in place, which
        /// finds no web.config; the test's App.config is put back for ZZGeneral.DbName.
        /// </summary>
        static UID02119BUITests()
        {
            FieldInfo objField = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object oConfigSystem = objField.GetValue(null);
            RuntimeHelpers.RunClassConstructor(typeof(HttpRuntime).TypeHandle);
            objField.SetValue(null, oConfigSystem);
        }

        public UID02119BUITests()
        {
            TestDb.Create(ZZGeneral.DbName());
        }

        private static string Request(string cQuery)
        {
            StringWriter objWriter = new StringWriter();
            HttpContext objContext = new HttpContext(new HttpRequest("UID02119B.aspx", "http://localhost/UID02119B.aspx", cQuery), new HttpResponse(objWriter));
            HttpContext.Current = objContext;
            new UID02119BUI().ProcessRequest(objContext);
            return objWriter.ToString();
        }

        [Fact]
        public void Opening_for_a_customer_shows_the_form_the_tools_and_that_customers_list()
        {
            string cPage = Request("ZZLiveBlock=LB-ADMIN&UID02119A.XBPN_CODE=C001");
            Assert.Contains("X-NUT-8", cPage);
            Assert.DoesNotContain("BOLT/008", cPage);
        }
    }
}
