/*
 * Base for typed responses: subclasses supply data, and sucess means code equals 0.
 */
namespace AldeTra
{
    public abstract class GenericResponseBaseVO<T>
    {
        public int code;
        public abstract T data { get; set; }

        public bool sucess
        {
            get { return code == 0; }
        }
    }
}
