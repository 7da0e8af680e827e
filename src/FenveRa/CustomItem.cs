/*
 * Generic container that pairs a display name with a typed data value.
 */
namespace FenveRa
{
    public class CustomItem<T>
    {
        public string name;
        public T data;

        public CustomItem()
        {
        }
    }
}
