/*
 * Two user levels by declaration order: Supervisor is 0 and Normal is 1.
 */
namespace Veldevel.ViewModel.User
{
    public enum UserType
    {
        Supervisor,
        Normal
    }
}
