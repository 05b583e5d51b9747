/*
 * Reports whether the first of two properties holds a greater value than the second. The
 * constructor throws unless both have the same runtime type, and only float and int values are
 * compared.
 */
using System;

namespace BelvaLia
{
    public interface ICondition
    {
        bool CheckCondition();
    }

    public class GreaterCondition : ICondition
    {

        private Property prop1;
        private Property prop2;

        public GreaterCondition(Property prop1, Property prop2)
        {
            //ensure that propertys are of same type
            if (prop1.GetType() != prop2.GetType())
            {
                throw new Exception("Both properties have to be of same type.");
            }

            //we support : int , float
            this.prop1 = prop1;
            this.prop2 = prop2;
        }

        public bool CheckCondition()
        {//we support : int , float
            if (prop1.GetValue() is float)
                return (float)prop1.GetValue() > (float)prop2.GetValue();
            else if (prop1.GetValue() is int)
                return (int)prop1.GetValue() > (int)prop2.GetValue();
            // Reached for any value type other than float or int, so such pairs never satisfy the
            // condition.
            return false;
        }
    }
}
