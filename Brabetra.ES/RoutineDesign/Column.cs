/*
 * Evaluates one condition cell of a decision row: the concept and property it names are looked up
 * in the working memory of the owning RoutineDesign document, and the slot's value is compared
 * with the Value attribute using the Operator attribute. Multi-valued slots are tested by
 * membership, integer slots numerically, and other slots as trimmed strings, with ordering
 * operators still parsed as numbers. Row.Evaluate calls Evaluate on each column and stops at the
 * first false. Any exception inside Evaluate, such as an absent slot or an unparsable number,
 * makes the result false.
 */
using System;
using System.Data;

using System.Xml;

namespace Brabetra.ES.RoutineDesign
{
    public class Column : System.Xml.XmlElement
    {
        public string Cpt
        {
            get { return base.GetAttribute("Cpt"); }
            set { base.SetAttribute("Cpt", value); }
        }

        public string Prop
        {
            get { return base.GetAttribute("Prop"); }
            set { base.SetAttribute("Prop", value); }
        }

        /// <summary>
        /// An absent Operator attribute reads as an empty string, which matches none of the
        /// branches in Evaluate, so such a column evaluates false.
        /// </summary>
        public string Operator
        {
            get { return base.GetAttribute("Operator"); }
            set { base.SetAttribute("Operator", value); }
        }

        public string Value
        {
            get { return base.GetAttribute("Value"); }
            set { base.SetAttribute("Value", value); }
        }

     

        internal Column(string prefix, string lname, string nsuri, System.Xml.XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }

        /// <summary>
        /// Returns true only when a branch for the trimmed operator succeeds. Unknown operators
        /// fall through to false. Exceptions are swallowed and also give false, so a failed lookup
        /// reads the same as an unmet condition.
        /// </summary>
        public bool Evaluate()
        {

            bool retVal = false;

            try
            {
                // "?" is tested before any slot lookup, so it is true even when working memory has
                // no slot for this concept and property.
                if (Operator.Trim() == "?")
                    return retVal = true;

                // This cast requires the owner document to be a RoutineDesign. If the slot lookup
                // yields null, reading PropertyType throws, and the catch below returns false.
                string type = ((RoutineDesign)this.OwnerDocument).WMDocObj.FindSlot(Cpt, Prop).PropertyType;


                // Multi-valued slots support only "=", "~=" and "!=". Ordering operators such as
                // ">" match no branch here and end as false.
                if (type == "Nominal-Multi")
                {

                    string[] PropValue = ((RoutineDesign)this.OwnerDocument).WMDocObj.FindSlot(Cpt, Prop).GetValues();

                    if (Operator.Trim() == "=")
                    {
                        // Membership ignores case and surrounding spaces. For example, slot values
                        // {"Red","Blue"} with Value " red " make "=" true and "~=" false.
                        if (IfValueExist(Value, PropValue))
                            return retVal = true;
                        else
                            return retVal;
                    }
                    else if (Operator.Trim() == "~=")
                    {

                        // "~=" and "!=" give the same test: true when Value is not among the
                        // slot's values.
                        if (!IfValueExist(Value, PropValue))
                            return retVal = true;
                        else
                            return retVal;
                    }
                    else if (Operator.Trim() == "!=")
                    {
                        if (!IfValueExist(Value, PropValue))
                            return retVal = true;
                        else
                            return retVal;
                    }
                }
                else
                {
                    string PropValue;
                    // Integer slots are compared as doubles, so "10" = "10.0" is true. The same
                    // parse is repeated in each operator branch.
                    if (type == Brabetra.ES.PropertyType.IntegerValue)
                    {
                        PropValue= ((RoutineDesign)this.OwnerDocument).WMDocObj.FindSlot(Cpt, Prop).GetValue();
                        double value1, value2;
                        if (Operator.Trim() == "=")
                        {
                            // double.Parse uses the current culture and throws on empty or
                            // non-numeric text. The catch turns that into false rather than an
                            // error.
                            value1 = double.Parse(PropValue.Trim());
                            value2 = double.Parse(Value.Trim());

                            if (value1 == value2)
                            {
                                return retVal = true;
                            }
                            else
                                return retVal;
                        }

                        else if (Operator.Trim() == "~=")
                        {
                            value1 = double.Parse(PropValue.Trim());
                            value2 = double.Parse(Value.Trim());

                            if (value1 != value2)
                            {
                                return retVal = true;
                            }
                            else
                                return retVal;
                        }

                        else if (Operator.Trim() == "!=")
                        {
                            value1 = double.Parse(PropValue.Trim());
                            value2 = double.Parse(Value.Trim());

                            if (value1 != value2)
                            {
                                return retVal = true;
                            }
                            else
                                return retVal;
                        }

                        else if (Operator.Trim() == ">")
                        {
                            value1 = double.Parse(PropValue.Trim());
                            value2 = double.Parse(Value.Trim());

                            if (value1 > value2)
                            {
                                return retVal = true;
                            }
                            else
                                return retVal;
                        }

                        else if (Operator.Trim() == "<")
                        {
                            value1 = double.Parse(PropValue.Trim());
                            value2 = double.Parse(Value.Trim());

                            if (value1 < value2)
                            {
                                return retVal = true;
                            }
                            else
                                return retVal;
                        }

                        else if (Operator.Trim() == ">=")
                        {

                            value1 = double.Parse(PropValue.Trim());
                            value2 = double.Parse(Value.Trim());

                            if (value1 >= value2)
                            {
                                return retVal = true;
                            }
                            else
                                return retVal;
                        }

                        else if (Operator.Trim() == "<=")
                        {

                            value1 = double.Parse(PropValue.Trim());
                            value2 = double.Parse(Value.Trim());

                            if (value1 <= value2)
                            {
                                return retVal = true;
                            }
                            else
                                return retVal;
                        }
                    }
                    else
                    {
                        // For any other single-valued type, "=", "~=" and "!=" compare trimmed
                        // strings case-sensitively. So "Red" = "red" is false here, unlike the
                        // multi-valued case.
                        PropValue = ((RoutineDesign)this.OwnerDocument).WMDocObj.FindSlot(Cpt, Prop).GetValue();
                                if (Operator.Trim() == "=")
                                {
                                    if (PropValue.Trim() == Value.Trim())
                                    {
                                        return retVal = true;
                                    }
                                    else
                                        return retVal;
                                }

                                else if (Operator.Trim() == "~=")
                                {
                                    if (PropValue.Trim() != Value.Trim())
                                    {
                                        return retVal = true;
                                    }
                                    else
                                        return retVal;
                                }

                                else if (Operator.Trim() == "!=")
                                {
                                    if (PropValue.Trim() != Value.Trim())
                                    {
                                        return retVal = true;
                                    }
                                    else
                                        return retVal;
                                }
                                else if (Operator.Trim() == ">")
                                {
                                    // Ordering operators still parse both sides as doubles even
                                    // for non-integer types. With a slot value of "abc", ">"
                                    // throws and the result is false.
                                    if (double.Parse(PropValue.Trim()) > double.Parse(Value.Trim()))
                                    {
                                        return retVal = true;
                                    }
                                    else
                                        return retVal;
                                }

                                else if (Operator.Trim() == "<")
                                {
                                    if (double.Parse(PropValue.Trim()) < double.Parse(Value.Trim()))
                                    {
                                        return retVal = true;
                                    }
                                    else
                                        return retVal;
                                }

                                else if (Operator.Trim() == ">=")
                                {
                                    if (double.Parse(PropValue.Trim()) >= double.Parse(Value.Trim()))
                                    {
                                        return retVal = true;
                                    }
                                    else
                                        return retVal;
                                }

                                else if (Operator.Trim() == "<=")
                                {

                                    if (double.Parse(PropValue.Trim()) <= double.Parse(Value.Trim()))
                                    {
                                        return retVal = true;
                                    }
                                    else
                                        return retVal;
                                }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Reached when no operator branch applied or when an exception was caught.
            return retVal;

        }


        /// <summary>
        /// Linear scan comparing trimmed, lower-cased strings. An empty list gives false. A null
        /// entry throws, which Evaluate's catch turns into false.
        /// </summary>
        private bool IfValueExist(string value, string[] ValuesList)
        {
            for (int i = 0; i < ValuesList.Length; i++)
            {
                if (value.Trim().ToLower() == ValuesList[i].Trim().ToLower())
                {
                    return true; // value already exists
                }

            }
            return false;// value does not exist
        }
    }
}
