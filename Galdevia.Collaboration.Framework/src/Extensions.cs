using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Galdevia.Collaboration.Framework
{
    /// <summary>
    /// Helpers for view models.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Sets field to value and, when it changed, raises handler (which may be null) for the
        /// property that property names, e.g. () => this.Title. Returns whether the value changed.
        /// </summary>
        public static bool ChangeAndNotify<T>(this PropertyChangedEventHandler handler, ref T field, T value, Expression<Func<T>> property)
        {
            MemberExpression member = property == null ? null : property.Body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must name a property.", "property");
            }

            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            if (handler != null)
            {
                // The property's owner is captured as a constant by the lambda; it is the sender.
                ConstantExpression owner = member.Expression as ConstantExpression;
                handler(owner == null ? null : owner.Value, new PropertyChangedEventArgs(member.Member.Name));
            }

            return true;
        }
    }
}
