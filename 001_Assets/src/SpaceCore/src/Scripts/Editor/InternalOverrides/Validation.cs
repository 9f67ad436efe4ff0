/*
 * Each rule pairs a category and field with a predicate that signals failure, plus a severity, a
 * message and an optional fix. ValidationList runs the rules of one category against an item and
 * yields a finding only for each rule whose predicate fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace space.ValviVik
{
    public enum ValidationResult { Fine, Information, Warning, Error }

    public class ValidationReturn
    {
        public ValidationResult Result;
        public string Message;
        public Action FixFunction;
    }

    public class ValidationRule<T>
    {
        public readonly string Category;
        public readonly string Field;
        private readonly ValidationResult mResult;
        private readonly string mMessage;
        private readonly Func<T, bool> mFailsIf;
        private readonly Action<T> mFix;

        public ValidationRule(string category, string field, ValidationResult result, string message, Func<T, bool> failsIf, Action<T> fix = null)
        {
            Category = category;
            Field = field;
            mResult = result;
            mMessage = message;
            mFailsIf = failsIf;
            mFix = fix;
        }

        public ValidationReturn Check(T item)
        {
            // Null means the rule passed; Validate drops these nulls.
            if (!mFailsIf(item)) return null;
            // The fix is wrapped in a closure over this item, so the caller can run it with no
            // arguments.
            return new ValidationReturn { Result = mResult, Message = mMessage, FixFunction = mFix == null ? null : (Action)(() => mFix(item)) };
        }
    }

    public class ValidationList<T> : List<ValidationRule<T>>
    {
        public IEnumerable<ValidationReturn> Validate(T item, string category)
        {
            // Lazy: predicates run only when the result is enumerated, and again on each
            // enumeration. The category must match exactly.
            return this.Where(r => r.Category == category).Select(r => r.Check(item)).Where(r => r != null);
        }
    }
}
