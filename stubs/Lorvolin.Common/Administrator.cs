// Stand-in for the maker's Lorvolin.Common.Administrator: whether the user has administrator rights
// (under Mono, root has).
using System;
using System.Security.Principal;

namespace Lorvolin.Common.Administrator
{
    public class CAdministrator
    {
        public bool CheckAuthority()
        {
            try
            {
                WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
