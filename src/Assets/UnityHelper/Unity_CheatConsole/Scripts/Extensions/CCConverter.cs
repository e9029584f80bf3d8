/*
 * Base type for parsing and formatting strings, and for arithmetic and comparison on boxed values.
 * Every method throws NotImplementedException, so subclasses must override each one that callers
 * use.
 */
using System;

namespace DORLABEX.Cheating
{
    public class CCConverter
    {
        public virtual object Parse(string str)
        {
            throw new NotImplementedException();
        }

        public virtual string Stringfy(object value)
        {
            throw new NotImplementedException();
        }

        public virtual object Increase(object source, object target)
        {
            throw new NotImplementedException();
        }

        public virtual object Decrease(object source, object target)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Unlike the other operations, the factor here is a plain float, not a boxed value.
        /// </summary>
        public virtual object Multiply(object source, float ratio)
        {
            throw new NotImplementedException();
        }

        public virtual int Compare(object a, object b)
        {
            throw new NotImplementedException();
        }
    }
}
