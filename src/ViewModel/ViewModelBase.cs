using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace ClerkLibrary.ViewModel
{
    /// <summary>
    /// Raises PropertyChanged with the name taken from a lambda, so a renamed property cannot leave
    /// a stale string behind.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            var member = (MemberExpression)propertyExpression.Body;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(member.Member.Name));
        }
    }
}
