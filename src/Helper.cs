using FirstSlice.Models;

namespace FirstSlice;

public static class Helper
{
    /// <summary>
    /// The one context of the whole program: the windows share its tracked entities.
    /// </summary>
    private static FirstSliceContext context_ = null;

    public static FirstSliceContext GetContext()
    {
        return context_ ??= new FirstSliceContext();
    }
}
