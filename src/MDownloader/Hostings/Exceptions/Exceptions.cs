using System;

namespace MDownloader.Hostings.Exceptions
{
	/// <summary>
	/// The site has no such file or folder (HTTP 404 or 410).
	/// </summary>
	[Serializable]
	public sealed class NotFoundException : ApplicationException
	{
		public NotFoundException()
		{
		}
	}

	/// <summary>
	/// The site refused a passcode or captcha answer.
	/// </summary>
	[Serializable]
	public sealed class BadPasscodeException : ApplicationException
	{
		public BadPasscodeException()
		{
		}
	}

	/// <summary>
	/// The site is busy (HTTP 503).
	/// </summary>
	[Serializable]
	public sealed class TemporarilyUnavailableException : ApplicationException
	{
		public TemporarilyUnavailableException()
		{
		}
	}

	/// <summary>
	/// The site did not answer in time.
	/// </summary>
	[Serializable]
	public sealed class TimeoutException : ApplicationException
	{
		public TimeoutException()
		{
		}
	}

	/// <summary>
	/// Try again later; a time of 0 or less leaves it to the task's default.
	/// </summary>
	[Serializable]
	public sealed class PostponeException : ApplicationException
	{
		private readonly int seconds;

		public PostponeException(int seconds)
		{
			this.seconds = seconds;
		}

		public bool IsPostponeTimeDefined()
		{
			return seconds > 0;
		}

		public int GetPostponeTime()
		{
			return seconds;
		}
	}

	/// <summary>
	/// The site refused the login of an account (HTTP 401 or 403 on upload).
	/// </summary>
	[Serializable]
	public sealed class AuthenticationException : ApplicationException
	{
		private readonly string username;

		public AuthenticationException(string username)
		{
			this.username = username;
		}

		public string Username
		{
			get { return username; }
		}
	}
}
