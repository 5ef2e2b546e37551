namespace Mellatec.Api.Domain.Common
{
    /// <summary>
    /// One option of a pick list.
    /// </summary>
    public class CommonKeyValueWithSelected<T>
    {
        public string DisplayName { get; set; }
        public T Value { get; set; }
        public bool DefaultSelect { get; set; }
    }
}
