// Stands in for EasyMobile: the scripts only import the namespace, so it holds one empty type.
namespace EasyMobile
{
    public static class EasyMobilePlaceholder
    {
    }
}
