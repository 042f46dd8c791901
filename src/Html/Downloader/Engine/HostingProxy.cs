/*
 * Holds one proxy's identity, endpoint and optional credentials; two instances count as equal when
 * address and port match, whatever their id or credentials.
 */
using System;

namespace Html.Downloader.Engine
{
	public sealed class HostingProxy
	{
		private readonly Guid id;
		private readonly string address;
		private readonly int port;
		private readonly string username;
		private readonly string password;

		public HostingProxy(Guid id, string address, int port, string username, string password)
		{
			this.id = id;
			this.address = address;
			this.port = port;
			this.username = username;
			this.password = password;
		}

		public Guid Id
		{
			get
			{
				return this.id;
			}
		}
		public string Address
		{
			get
			{
				return this.address;
			}
		}
		public int Port
		{
			get
			{
				return this.port;
			}
		}
		/// <summary>
		/// Credentials count as needed only when a non-empty username was given; the password is
		/// not checked.
		/// </summary>
		public bool IsAuthenticationRequired
		{
			get
			{
				return !string.IsNullOrEmpty(this.username);
			}
		}
		public string Username
		{
			get
			{
				return this.username;
			}
		}
		public string Password
		{
			get
			{
				return this.password;
			}
		}

		/// <summary>
		/// Hashes only the address, so instances that Equals treats as equal (same address and
		/// port) always hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return this.Address.GetHashCode();
		}
		public override bool Equals(object obj)
		{
			var p = obj as HostingProxy;
			return p != null && p.Address == this.address && p.Port == this.Port;
		}
	}
}
