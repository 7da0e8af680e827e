/*
 * A generic wrapper whose data field receives the payload found under the response's "data" key.
 */
namespace DecoupledUtilities
{
    public class BibleResult<T>
    {
        public T data;
    }
}
