// Stand-in for the Java side of Mono.Android: Java.Lang.Object, the base of every Java type.
namespace Java.Lang
{
    public class Object
    {
        object value;

        public static implicit operator Object(bool value) => new Object { value = value };
        public static implicit operator Object(Object[] value) => new Object { value = value };

        public override string ToString() =>
            value is Object[] items ? "[" + string.Join(", ", (IEnumerable<Object>)items) + "]" : value?.ToString() ?? base.ToString();
    }
}
