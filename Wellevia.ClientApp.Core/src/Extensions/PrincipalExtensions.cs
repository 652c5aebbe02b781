/*
 * Reads profile claims from the first identity of a ClaimsPrincipal. The name and email readers
 * return null for a missing claim, while Country and Role use First and throw when the claim is
 * absent.
 */
using System;
using System.Linq;
using System.Security.Claims;
using IdentityModel;
using Wellevia.Platform.Contracts.Enums;

namespace Wellevia.ClientApp.Core.Extensions
{
	public static class PrincipalExtensions
	{
		public static string FirstName(this ClaimsPrincipal user) =>
			user.Identities.First().Claims.FirstOrDefault(c => c.Type == JwtClaimTypes.GivenName)?.Value!;

		public static string LastName(this ClaimsPrincipal user) =>
			user.Identities.First().Claims.FirstOrDefault(c => c.Type == JwtClaimTypes.FamilyName)?.Value!;

		/// <summary>
		/// The result always starts with a space, so given name A and family name B give " A B",
		/// and a missing part leaves an empty gap.
		/// </summary>
		public static string FullName(this ClaimsPrincipal user) =>
			$" {user.FirstName()} {user.LastName()}";

		public static string Country(this ClaimsPrincipal user) =>
			user.Identities.First().Claims.First(c => c.Type == JwtClaimTypes.Address)!.Value!;

		public static RoleType Role(this ClaimsPrincipal user)
		{
			var roleString = user!.Identities.First().Claims.First(c => c.Type == ClaimTypes.Role).Value;
			// Enum.Parse here is case-sensitive and throws for a value that is neither a RoleType
			// name nor a number.
			return (RoleType)Enum.Parse(typeof(RoleType), roleString);
		}

		public static string Email(this ClaimsPrincipal user) =>
			user.Identities.First().Claims.FirstOrDefault(c => c.Type == JwtClaimTypes.Email)?.Value!;
	}
}
