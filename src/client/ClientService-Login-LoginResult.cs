/*
 * Login outcomes with Success at 0; ReplyLogin and ReplyLogout both carry this type.
 */
namespace Gravity.IxvoVia
{
    public enum LoginResult
	{
		Success,
		InvalidUsername,
		InvalidPassword,
		PasswordNotMatch,
        AlreadyLogin,
	}
}
