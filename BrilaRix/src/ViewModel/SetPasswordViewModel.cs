/*
 * Holds a password, its confirmation and a starting value. The constructor copies the given string
 * into both InitialPassword and Password and leaves ConfirmPassword unset.
 */
using System.ComponentModel.DataAnnotations;
using DevExpress.Mvvm.DataAnnotations;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class SetPasswordViewModel
    {
        public virtual string Password
        {
            get;
            set;
        }

        public virtual string ConfirmPassword
        {
            get;
            set;
        }

        public virtual string InitialPassword
        {
            get;
            set;
        }

        public SetPasswordViewModel(string password)
        {
            this.InitialPassword = password;
            Password = password;
        }
    }
}
