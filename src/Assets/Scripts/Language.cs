/*
 * Lists language choices; NULL is zero, the default of an unset field.
 */
namespace Assets.Scripts
{
    public enum Language { NULL, Rus, Eng, Auto }
}
